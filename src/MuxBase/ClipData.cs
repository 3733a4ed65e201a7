/*
 * Holds the plain data classes passed between MUX stages: the descriptors and mux option flags
 * given to the TS component, the CLIP information (CLPI) with its STC sequences and per-PID ES
 * inputs, and the database view of each clip with its pair clips and connection conditions. Only
 * ESData has behaviour. Its CompareTo orders entries by numeric stream PID, so an ESData array can
 * be sorted with Array.Sort. The classes marked [Serializable] can be copied by value through
 * binary serialization, for example over a remoting channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace MuxBase
{
	#region 記述子 (TS コンポーネントに渡す)
	/// <summary>
	/// ITSComp.SetMuxOption receives it as a whole.
	/// </summary>
	[Serializable]
	public class MuxOptionFlags
	{
		public FLAG_PARAM MO_RecommendIGPTS;
		public FLAG_PARAM MO_VideoPrecedeIGPGAtStart;
		public FLAG_PARAM MO_VideoPrecedeIGPGAtAll;
		public FLAG_PARAM MO_SameAngleExtentSize;
		public FLAG_PARAM MO_LocatedOnLocalStorage;
	}

	[Serializable]
	public class BDSystemUseDescriptor
	{
		public byte[] PrivateDataBytes;
	}

	[Serializable]
	public class private_data_byte1
	{
		public byte Reserved;
		public byte RetentionMoveMode;
		public byte RetentionState;
		public byte EPN;
		public byte CCI;
	}

	[Serializable]
	public class private_data_byte2
	{
		public byte Reserved2;
		public byte ImageConstraintToken;
		public byte APS;
	}

	[Serializable]
	public class HdmvCopyControlDescriptor
	{
		public private_data_byte1 privateDataByte1;
		public private_data_byte2 privateDataByte2;
	}

	/// <summary>
	/// ITSComp's setters take its two parts one at a time: SetBDSystemUseDescriptor and
	/// SetHdmvCopyControlDescriptor.
	/// </summary>
	public class HdmvTsDescriptor
	{
		public BDSystemUseDescriptor systemUseDescriptor;
		public HdmvCopyControlDescriptor copyControlDescriptor;
	}
	#endregion

	#region CLIP 情報
	/// <summary>ストリーム圧縮情報の基底クラス</summary>
	public class CodingInfo
	{
	}

	/// <summary>
	/// CodingInfo declares no members, so code that reads pInfo must cast it to a concrete subclass
	/// to get any data from it.
	/// </summary>
	public class StreamCodingInfo
	{
		public StreamCodingType Type;
		public CodingInfo pInfo;
	}

	public class StreamsInPS
	{
		public string StreamPID;
		public StreamCodingInfo StreamCodingInfo;
	}

	public class ProgramInfo_SS
	{
		public List<StreamsInPS> StreamInfo;
	}

	public class data_block
	{
		public ProgramInfo_SS ProgramInfo_SS;
	}

	public class Ext_data_entries
	{
		public uint ID1;
		public uint ID2;
	}

	public class ExtensionData
	{
		public List<Ext_data_entries> ext_data_entries;
		public List<data_block> data_block;
	}

	public class TpExtra_header
	{
		public byte copy_permission_indicator;
	}

	public class ClipInfo
	{
		public MuxAppType ApplicationType;
		public uint TSRecordingRate;
	}

	/// <summary>ES 情報 (stream_PID 順に並ぶ)</summary>
	public class ESData : IComparable
	{
		/// <summary>
		/// Text PID, either decimal or with a 0x/0X hex prefix. CompareTo parses it, so any other
		/// form makes sorting throw a FormatException.
		/// </summary>
		public string Stream_PID;
		public ulong StreamPresentationStartTime;
		public string VES_InputFileName;
		public string MUI_InputFileName;
		public string OUI_InputFileName;
		public uint ESData_RwBufferSize;

		/// <summary>
		/// Compares numeric values, not text. "0x1100" is 4352, so it sorts after "4113", although
		/// it would come first as a string. obj must be an ESData: null or any other type leaves
		/// other null, and the call throws a NullReferenceException.
		/// </summary>
		public int CompareTo(object obj)
		{
			ESData other = obj as ESData;
			return PidValue(Stream_PID).CompareTo(PidValue(other.Stream_PID));
		}

		/// <summary>
		/// A null PID counts as 0. Surrounding whitespace is trimmed first; then " 0x1011 " parses
		/// as hex 4113 and "4113" parses as decimal 4113.
		/// </summary>
		private static int PidValue(string pid)
		{
			if (pid == null)
			{
				return 0;
			}
			pid = pid.Trim();
			if (pid.StartsWith("0x") || pid.StartsWith("0X"))
			{
				return Convert.ToInt32(pid.Substring(2), 16);
			}
			return Convert.ToInt32(pid);
		}
	}

	public class STCSequenceInfo
	{
		public ushort Stc_Id;
		public ulong PresentationStartTime;
		public ulong PresentationEndTime;
		/// <summary>
		/// Can be put into PID order through ESData.CompareTo.
		/// </summary>
		public ESData[] EsDataInfo;
	}

	public class M2TSDirectoryList
	{
		public string TS_Intermediatefile_dir;
		public uint TS_Intermediatefile_RwBufferSize;
		public string TS_M2TS_output_dir;
		public uint TS_M2TS_output_RwBufferSize;
	}

	/// <summary>CLIP 記述子の CLPI</summary>
	public class CLPI
	{
		public string fileName;
		public TpExtra_header tpExtraHeader;
		public MuxOptionFlags muxOption;
		public ClipInfo clipInfo;
		public STCSequenceInfo[] stcSequenceInfo;
		public StreamsInPS[] programInfo;
		public M2TSDirectoryList m2tsDirList;
		public ExtensionData extensionData;
	}
	#endregion

	#region CLIP から見た DB 情報
	public class CC6Info
	{
		/// <summary>
		/// Each link points to another DbInformation_SeenFromClip, so the clips before and after a
		/// connection can refer to each other.
		/// </summary>
		public DbInformation_SeenFromClip PrevClip;
		public DbInformation_SeenFromClip NextClip;
	}

	public class ConnectionConditionInfo
	{
		public CC6Info CC6;
	}

	public class DbInformation_SeenFromClip
	{
		/// <summary>
		/// Base name without extension. The FS stage appends ".clpi" and ".m2ts" to it when it
		/// lists the files to allocate.
		/// </summary>
		public string ClipFileName;
		public MVC_Type MyClipType;
		public MuxAppType application_type;
		/// <summary>
		/// Created empty so callers can Add without a null check. Being an untyped ArrayList, the
		/// element type depends on the code that fills it.
		/// </summary>
		public ArrayList PairClip = new ArrayList();
		public ConnectionConditionInfo CCInfo;
	}
	#endregion
}
