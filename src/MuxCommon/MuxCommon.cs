/*
 * Status codes and the status record shared by the MUX components. MuxStatusCode has three ranges:
 * event kinds 1 to 25, stage statuses 102 to 107 plus 200, and errors from 301 to 340. StatusInfo
 * carries one such code with two text parts, a file name and a percentage, and
 * MuxNotice.GetDetailMsg fills it in.
 */
using System;

namespace MuxCommon
{
	/// <summary>ステータス番号</summary>
	/// <remarks>
	/// CCtrl_ProcThread.NotifyEventResult は (番号 - 101) を MUXINFO_* と比べる。
	/// 各ステージのステータス (MUXSTCD_*) は MUXINFO_* + 101 に置く。
	/// </remarks>
	public enum MuxStatusCode
	{
		// イベント種別 (NotifyEventResult)
		MUXINFO_FILEPERC_TS					= 1,
		MUXINFO_FILEPERC_DB					= 2,
		MUXINFO_FILEPERC_FS					= 3,
		MUXINFO_PROC_DONE_TS				= 4,
		MUXINFO_PROC_DONE_DB				= 5,
		MUXINFO_PROC_DONE_FS				= 6,
		MUXINFO_MUXRESULT					= 7,
		MUXINFO_SM8							= 8,
		MUXINFO_SM7							= 9,
		MUXINFO_SM6							= 10,
		MUXINFO_SM5							= 11,
		MUXINFO_SM4							= 12,
		MUXINFO_SM3							= 13,
		MUXINFO_SM2							= 14,
		MUXINFO_SM1							= 15,
		MUXINFO_SM0							= 16,
		MUXINFO_FIJ							= 17,
		MUXINFO_FIB							= 18,
		MUXINFO_FIA							= 19,
		MUXINFO_FIACheck					= 20,
		MUXINFO_TS_NONCOMPLIANT_BIT			= 21,
		MUXINFO_VRMM						= 22,
		MUXINFO_PCRHIST						= 23,
		MUXINFO_PIDHIST						= 24,
		MUXINFO_BITHST_TS					= 25,

		// ステージのステータス
		MUXSTCD_TSC_PROGRESS				= 102,	// -> MUXINFO_FILEPERC_TS
		MUXSTCD_DBC_START					= 103,	// -> MUXINFO_FILEPERC_DB
		MUXSTCD_FSC_DB_ALLOCATION			= 104,	// -> MUXINFO_FILEPERC_FS
		MUXSTCD_TSC_END						= 105,	// -> MUXINFO_PROC_DONE_TS
		MUXSTCD_DBC_END						= 106,	// -> MUXINFO_PROC_DONE_DB
		MUXSTCD_FSC_END						= 107,	// -> MUXINFO_PROC_DONE_FS
		/// <summary>
		/// 200 - 101 = 99 matches no MUXINFO_* value, and neither do the error codes, which give
		/// 200 and above.
		/// </summary>
		MUXSTCD_MUX_END						= 200,	// MUX 処理終了

		// エラー
		M1F_C_MAIN							= 301,
		ERR_DISK_OVERFLOW					= 303,
		ERR_FILE_NOT_FOUND					= 304,
		MUXERR_PARAM_READER_VALIDATION_ERROR	= 310,
		MUXERR_PARAM_READER_CONNECTION_CONDITION	= 311,
		MUXPERR_CLIPBUS_SCHEMARESULT_NG		= 320,
		MUXPERR_CLIPBUS_CODINGINFO_NG		= 321,
		MuxErr_ParseInvalidCLPIName			= 322,
		MuxErr_ParseDuplicateCLPIName		= 323,
		MuxErr_ParseDescriptorInvalidFormat	= 324,
		MuxErr_ParseDescriptorUnknownElement	= 325,
		ERR_MPLS_BREAKAGE					= 330,
		ERR_MPLS_INVALID_VALUE				= 331,
		ERR_MPLS_UNCOVER					= 332,
		ERR_RTS_CONNECT						= 340,
	}

	/// <summary>ステータス詳細情報 (リモート TS サーバーとの間でも受け渡す)</summary>
	[Serializable]
	public struct StatusInfo
	{
		public MuxStatusCode StatusNum;
		public string ResultTemplate1;
		public string ResultTemplate2;
		public string FileName;
		/// <summary>
		/// GetDetailMsg passes its perc argument through unchanged.
		/// </summary>
		public float Percentage;
	}
}
