/*
 * Declares the public types a caller of CCtrl_Main uses: the MuxEvent notification mask, the
 * message kinds, the StatusMsg record and the CallBackFunc delegate passed to Start. It also holds
 * internal status and flag enums, the IMUXCtrl controller interface and the DB file enums.
 */
using System;
using System.IO;                        // StreamReader/Writer
using System.Diagnostics;               // FileVersionInfo
using System.Reflection;                // Assembly

namespace Ctrl
{
	#region 構造体
    /// <summary>
    /// Each value is one bit, so masks combine with bitwise OR. For example, S_DONE_MUX | E_MUX is
    /// 0x0300.
    /// </summary>
    [Flags]
	public enum MuxEvent 
	{
		W_MUX			= 0x0400,	// MUX　Warning
		E_MUX			= 0x0200,	// MUX　Error
		S_DONE_MUX		= 0x0100,	// MUX　処理終了

		S_PROC_DONE_FS	= 0x0080,	// DiscFormatting　処理終了
		S_PROC_DONE_DB	= 0x0040,	// DB作成　処理終了
		S_PROC_DONE_TS	= 0x0020,	// TsComp　処理終了

		S_FILE_DONE_FS	= 0x0010,	// DiscFormatting　ファイル完了
		S_FILE_DONE_DB	= 0x0008,	// DB作成　ファイル完了
		S_FILE_DONE_TS	= 0x0004,	// TsComp　ファイル完了

		S_FILE_PERC_FS	= 0x0002,	// DiscFormatting　ファイル進捗
		S_FILE_PERC_TS	= 0x0001,	// TsComp　ファイル進捗

		/// <summary>
		/// Zero means no event bit is set.
		/// </summary>
		S_MUX_NONE		= 0x0000,	// 初期化
	};

	public enum MessageType
	{
		MSGTYPE_STATUS		= 0,	// ステータスメッセージ
		MSGTYPE_ERROR		= 1,	// エラーメッセージ
		MSGTYPE_WARNING		= 2,	// 警告ﾒｯｾｰｼﾞ
	}

	/// <summary>
	/// One status report handed to CallBackFunc. Perc carries a progress value next to the file
	/// name.
	/// </summary>
	public struct StatusMsg
	{
		public MessageType MsgType;
		public MuxCommon.MuxStatusCode StatusNum;
		public String pMsgStr;
		public String pMsgStr2;
		public String pFileName;
		public Single Perc;
	}

	#endregion

	/// <summary>
	/// The callback receives one StatusMsg per call and returns an int to the caller.
	/// </summary>
	public delegate int CallBackFunc(StatusMsg StsMsg);
}

namespace MuxCtrl
{
	#region 構造体
	internal enum CompStatus
	{
		COMP_STS_NORMAL		= 0,
		COMP_STS_ERROR		= 1,
		COMP_STS_COMPLETE	= 2,
		COMP_STS_CANCEL		= 3,
	}

	internal enum FuncCode
	{
		/// <summary>
		/// These reuse CompStatus values, so FUNC_END equals 2 and FUNC_ERROR equals 1, the same as
		/// the matching CompStatus members.
		/// </summary>
		FUNC_END			= CompStatus.COMP_STS_COMPLETE,
		FUNC_ERROR			= CompStatus.COMP_STS_ERROR,
	}

	/// <summary>
	/// Single-bit flags for the three components (TS, DB, FS), so a set of finished components fits
	/// in one uint.
	/// </summary>
	[Flags]
	internal enum FlagCode : uint
	{
		FLAG_TSCOMP			= 0x0001,
		FLAG_DBCOMP			= 0x0002,
		FLAG_FSCOMP			= 0x0004,
	}
	#endregion

    #region インターフェース
    /// <summary>
    /// On each method, MarshalAs U1 makes the bool cross into unmanaged code as one byte.
    /// </summary>
    internal interface IMUXCtrl
    {
        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[内部]MUX実行ステータスの取得</summary>
        /// <param name="pSts">格納先バッファ</param>
        void GetStatus(ref Ctrl.StatusMsg pSts);

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[内部]キャンセル</summary>
        /// <retval>true:正常終了/false:エラー発生</retval>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool Cancel();

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[内部]一時停止</summary>
        /// <retval>true:正常終了/false:エラー発生</retval>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool Pause();

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[内部]再開</summary>
        /// <retval>true:正常終了/false:エラー発生</retval>
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
        bool Resume();

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[内部]MUX処理実行</summary>>
        /// <retval>COMP_STS_COMPLETE:正常終了/COMP_STS_ERROR:エラー発生</retval>
        CompStatus CallNextFunc();
    };
    #endregion
}

namespace MuxParamReader
{
	#region 列挙属性
	internal enum DBFileType
	{
		typeIndexTable		= 0,
		typeMovieObject		= 1,
		typeMoviePlayList	= 2,
		typeCLIPDescriptor	= 3,
	}
	/// <summary>
	/// idxStart and idxEnd bracket the four entries. Each entry's index is its DBFileType value
	/// plus one, for example typeMoviePlayList 2 maps to idxMoviePlayList 3.
	/// </summary>
	internal enum DBFileIndex
	{
		idxStart			= 0,
		idxIndexTable		= 1,
		idxMovieObject		= 2,
		idxMoviePlayList	= 3,
		idxCLIPDescriptor	= 4,
		idxEnd				= 5
	}
	#endregion
}
