// Stand-in for the native TS multiplexer core's .NET wrapper (TS_Wapper).
// The real engine is not rebuilt: these are the types and calls the project uses.
using System;

using MuxBase;
using MuxCommon;

namespace TS_Wapper
{
	/// <summary>アングルモード</summary>
	public enum TSWRAP_AngleMode
	{
		TSWRAP_ANGLE_NONE	= 0,
		TSWRAP_ANGLE_MULTI	= 1,
	}

	/// <summary>ES の追加パラメータ</summary>
	[Serializable]
	public class AddEsPram
	{
		public string Stream_PID;
		public StreamCodingType StreamCodingType;
		public ulong StreamPresentationStartTime;
		public string VES_InputFileName;
		public string MUI_InputFileName;
		public string OUI_InputFileName;
		public uint RwBufferSize;
	}

	[Serializable]
	public class AddEsPramAC3Audio : AddEsPram
	{
		public enum Ac3StreamType
		{
			AC3		= 0,
			TRUEHD	= 1,
			EAC3	= 2,
		}

		public enum MlpSamplingRate
		{
			MLP_48K		= 0,
			MLP_96K		= 1,
			MLP_192K	= 2,
		}

		public Ac3StreamType ac3Type;
		public MlpSamplingRate mlpSampleingRate;
	}

	[Serializable]
	public class AddEsPramDTSAudio : AddEsPram
	{
		public enum DtsStreamType
		{
			DTS		= 0,
			DTSHD	= 1,
			DTSHD_MA	= 2,
		}

		public DtsStreamType dtsType;
	}

	/// <summary>作成する M2TS のパラメータ</summary>
	[Serializable]
	public struct M2TSPram
	{
		public string ClipFileName;
		public string M2TSFileName;
		public string IntermediateDir;
		public uint TSRecordingRate;
	}

	/// <summary>同じグループで続けて作る M2TS のパラメータ</summary>
	[Serializable]
	public struct AttachM2TSParam
	{
		public string ClipFileName;
		public string M2TSFileName;
		public string IntermediateDir;
		public uint TSRecordingRate;
	}

	/// <summary>Caption service descriptor</summary>
	[Serializable]
	public struct SetCaptionParam
	{
		public string Language;
		public byte CcType;
		public byte Line21Field;
		public byte CaptionServiceNo;
		public byte EasyReader;
		public byte WideAspectRatio;
	}

	/// <summary>TS コンポーネント</summary>
	public interface ITSComp
	{
		bool Cancel();
		bool Pause();
		bool Resume();
		bool Termination(int millisecondsTimeout);
		ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo);
		bool AddEs(AddEsPram addes_struct);
		bool SetCopyPermissionIndicator(byte permission);
		bool M2TS(ref M2TSPram m2tsPram);
		bool AddStcSequence();
		bool SetApplicationType(MuxAppType applicationType);
		bool AttachM2ts(ref AttachM2TSParam attachM2TSParam);
		bool ConnectM2ts(string TSFileName);
		bool SetDriveType(MuxDriveType driveType);
		bool SetBufferSize(uint outPutRwBufferSize, uint intermediatefileRwBufferSize);
		bool SetAngleMode(TSWRAP_AngleMode angleMode);
		bool SetConnectionMode(MuxConnectionMode connectionMode);
		bool Create();
		bool SetCaptionServiceDescriptor(ref SetCaptionParam setCaptionParam);
		string GetTSCoreVersionNumber();
		string GetMinorVersion();
		bool Clean();
		void SetBDSystemUseDescriptor(BDSystemUseDescriptor SystemUseDescriptor);
		void SetHdmvCopyControlDescriptor(HdmvCopyControlDescriptor tsDescriptor);
		void SetMuxOption(MuxOptionFlags optionFlags);
	}
}
