/*
 * Shared pieces of the MUX components: callback delegates, enums for progress, clip and stream
 * settings, an exception that carries a StatusInfo, and notice base classes. An error is raised
 * through ThrowMuxErr. It calls GetDetailMsg, which takes the fixed text from GetStatusString's
 * table and the caller's text as the second part, and the exception then joins both into its
 * message. MuxWNotice keeps the warning callback for its subclasses and supplies control methods
 * that succeed by default. IMuxComp declares the initialize, control, termination and progress
 * calls a component exposes.
 */
using System;
using System.Collections.Generic;

using MuxCommon;

namespace MuxBase
{
	#region デリゲート
	/// <summary>警告通知</summary>
	public delegate int WarningDelegate(StatusInfo ErrorInfo);

	/// <summary>エラー通知</summary>
	public delegate void ErrorDelegate(StatusInfo ErrorInfo);
	#endregion

	#region 列挙属性
	/// <summary>GetProgress の戻り値</summary>
	public enum ProgressRetCode
	{
		PROGRESS_CONTINUE	= 0,
		PROGRESS_COMPLETE	= 1,
		PROGRESS_ERROR		= 2,
	}

	/// <summary>CLIP の application_type (1..9)</summary>
	public enum MuxAppType
	{
		MxAppTyp_3Dsv			= 8,	// 3D ベースビュー: 対の CLIP の後に作る
		MUXAPP_MAIN_INTERLEAVE	= 9,	// インターリーブ (connection_condition 6 不可)
	}

	/// <summary>3D CLIP の種類</summary>
	public enum MVC_Type
	{
		IR06_TYPE_NONE				= 0,
		IR06_TYPE_MASTER_VALUE		= 1,
	}

	/// <summary>作成ドライブ</summary>
	public enum MuxDriveType
	{
		MUXDVT_BD_ROM	= 0,
		MUXDVT_BD9		= 1,
	}

	/// <summary>接続モード (connection_condition)</summary>
	public enum MuxConnectionMode
	{
		SP_0				= 0,	// 非シームレス
		SP_ROUND_DIV_BODY	= 5,	// connection_condition 5
		SP_END_DIV_BODY		= 6,	// connection_condition 6
	}

	public enum FLAG_PARAM
	{
		DISABLE	= 0,
		ENABLE	= 1,
	}

	public enum StreamCodingType
	{
		Mpeg2Video		= 0x02,
		Mpeg4AVCVideo	= 0x1B,
		MVCVideo		= 0x20,	// MVC dependent view
		LPCMAudio		= 0x80,
		AC3Audio		= 0x81,
		DTSAudio		= 0x82,
		TrueHDAudio		= 0x83,
		EAC3Audio		= 0x84,
		DTSHDAudio		= 0x85,
		DTSHDMAAudio	= 0x86,
		PresentationGraphics	= 0x90,
		InteractiveGraphics		= 0x91,
		VC1Video		= 0xEA,
	}
	#endregion

	#region 例外
	/// <summary>MUX のエラー (StatusInfo を持つ)</summary>
	[Serializable]
	public class MuxApplicationException : Exception
	{
		public StatusInfo Status;

		/// <summary>
		/// The message is ResultTemplate1, followed by " : " and ResultTemplate2 only when the
		/// second part is non-null and non-empty. For example, ThrowMuxErr(ERR_FILE_NOT_FOUND,
		/// "a.m2ts") gives "File not found : a.m2ts", while a null or empty msg gives just "File
		/// not found". StatusInfo is a struct, so Status keeps its own copy of the record.
		/// </summary>
		public MuxApplicationException(StatusInfo si)
			: base(si.ResultTemplate1 + ((si.ResultTemplate2 == null || si.ResultTemplate2.Length == 0) ? "" : " : " + si.ResultTemplate2))
		{
			Status = si;
		}

		/// <summary>
		/// Lets the exception be rebuilt by serialization; only the base Exception state is read
		/// from info here.
		/// </summary>
		protected MuxApplicationException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}
	#endregion

	#region 通知クラス
	/// <summary>ステータス文字列とエラー通知の基底クラス</summary>
	public class MuxNotice
	{
		/// <summary>ステータス番号ごとのメッセージ</summary>
		private static readonly Dictionary<MuxStatusCode, string> m_MsgTable = new Dictionary<MuxStatusCode, string>
		{
			{ MuxStatusCode.MUXSTCD_TSC_PROGRESS, "TS multiplexing" },
			{ MuxStatusCode.MUXSTCD_DBC_START, "Creating database" },
			{ MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION, "Allocating files" },
			{ MuxStatusCode.MUXSTCD_TSC_END, "TS process completed" },
			{ MuxStatusCode.MUXSTCD_DBC_END, "Database process completed" },
			{ MuxStatusCode.MUXSTCD_FSC_END, "File system process completed" },
			{ MuxStatusCode.MUXSTCD_MUX_END, "MUX completed" },
			{ MuxStatusCode.M1F_C_MAIN, "Internal error" },
			{ MuxStatusCode.ERR_DISK_OVERFLOW, "Disk overflow" },
			{ MuxStatusCode.ERR_FILE_NOT_FOUND, "File not found" },
			{ MuxStatusCode.MUXERR_PARAM_READER_VALIDATION_ERROR, "Project XML is invalid" },
			{ MuxStatusCode.MUXERR_PARAM_READER_CONNECTION_CONDITION, "Connection condition 6 is not allowed for this clip" },
			{ MuxStatusCode.MUXPERR_CLIPBUS_SCHEMARESULT_NG, "CLIP descriptor XML is invalid" },
			{ MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "CLIP coding info is invalid" },
			{ MuxStatusCode.MuxErr_ParseInvalidCLPIName, "CLPI value is invalid" },
			{ MuxStatusCode.MuxErr_ParseDuplicateCLPIName, "CLPI FileName is duplicated" },
			{ MuxStatusCode.MuxErr_ParseDescriptorInvalidFormat, "Descriptor format is invalid" },
			{ MuxStatusCode.MuxErr_ParseDescriptorUnknownElement, "Descriptor has an unknown element" },
			{ MuxStatusCode.ERR_MPLS_BREAKAGE, "MoviePlayList XML is invalid" },
			{ MuxStatusCode.ERR_MPLS_INVALID_VALUE, "MoviePlayList value is invalid" },
			{ MuxStatusCode.ERR_MPLS_UNCOVER, "MoviePlayList function is not supported" },
			{ MuxStatusCode.ERR_RTS_CONNECT, "Cannot connect to the TS server" },
		};

		/// <summary>ステータス番号のメッセージを返す</summary>
		public static string GetStatusString(MuxStatusCode StatusNum)
		{
			string msg;
			// Codes missing from the table fall back to text that carries the number. None of the
			// MUXINFO_* event kinds are listed, so MUXINFO_SM0 gives "Unknown status (16)".
			if (m_MsgTable.TryGetValue(StatusNum, out msg))
			{
				return msg;
			}
			return "Unknown status (" + (int)StatusNum + ")";
		}

		/// <summary>ステータス詳細情報を作る</summary>
		public static StatusInfo GetDetailMsg(MuxStatusCode StatusNum, string msg, float perc, string fileName)
		{
			// The fixed table text goes in ResultTemplate1 and the caller's free text in
			// ResultTemplate2, which is the order the exception message joins them.
			StatusInfo si = new StatusInfo();
			si.StatusNum = StatusNum;
			si.ResultTemplate1 = GetStatusString(StatusNum);
			si.ResultTemplate2 = msg;
			si.FileName = fileName;
			si.Percentage = perc;
			return si;
		}

		/// <summary>MuxApplicationException を投げる</summary>
		public void ThrowMuxErr(MuxStatusCode StatusNum, string msg)
		{
			// Always throws and never returns; error records carry a Percentage of 0 and a null
			// FileName.
			throw new MuxApplicationException(GetDetailMsg(StatusNum, msg, 0, null));
		}
	}

	/// <summary>警告通知を持つ基底クラス</summary>
	public class MuxWNotice : MuxNotice
	{
		/// <summary>
		/// Given at construction and only stored here; calling it is left to subclasses.
		/// </summary>
		protected WarningDelegate m_pWD;

		public MuxWNotice(WarningDelegate pWD)
		{
			m_pWD = pWD;
		}

		/// <summary>
		/// The default leaves pSts as the caller passed it.
		/// </summary>
		public virtual void GetStatus(ref Ctrl.StatusMsg pSts)
		{
		}

		/// <summary>
		/// These defaults report success without doing anything, so a subclass that does not
		/// override them accepts every cancel, pause or resume.
		/// </summary>
		public virtual bool Cancel()
		{
			return true;
		}

		public virtual bool Pause()
		{
			return true;
		}

		public virtual bool Resume()
		{
			return true;
		}
	}
	#endregion

	#region インターフェース
	/// <summary>MUX コンポーネント</summary>
	public interface IMuxComp
	{
		bool Initialize();
		bool Cancel();
		bool Pause();
		bool Resume();
		bool Termination(int millisecondsTimeout);
		ProgressRetCode GetProgress(out StatusInfo ExecuteStatusInfo);
	}
	#endregion
}
