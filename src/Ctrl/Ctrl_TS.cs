/*
 * Drives a TS component spread over several executors, where each entry of tsExecInfoList holds
 * its own ITSComp, stage, server name, port and status message. Cancel, Pause, Resume and
 * Termination go through every entry and skip any entry without a component, while GetProgress,
 * SetDriveType, SetStatus and GetStatus act only on the entry chosen by currentExecNum.
 * CompErrDelegate records the first error and sets the error state, cancelling every executor
 * unless the error is an abort. In the public methods and the error handler,
 * MuxApplicationException is rethrown as is, and any other exception is raised again through
 * ThrowMuxErr with MUX_E_COMPONENT_INT.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;

using MuxFile;
using MuxTool;
using MuxCommon;
using MuxFileConst;
using MuxSetting;
using MuxParamReader;

using TS_Wapper;

using RemoteTS;

namespace Ctrl
{
/// <summary>
/// CCtrl_TS が TS をコントロールします。
/// </summary>
internal sealed partial class CCtrl_TSComp : MuxWNotice, IMUXCtrl
{
	private enum TsStage
	{
		TSS_IDLE					,
		TSS_INITIALIZE				,
		TSS_M2TS					,
		TSS_SET_APP_TYPE			,
		TSS_ADDES					,
		TSS_SET_COPY_PERM_IND		,
		TSS_ADD_STC_SEQ				, 
		TSS_SET_CAP_SERV_DESC		,
		TSS_SET_MUX_OPTION			,
		TSS_SET_HDMV_COPY_CTRL_DESC	,
		TSS_SET_SYSTEM_USE_DESC		,
		TSS_SET_BUFFER_SIZE			,
		TSS_SET_DRIVE_TYPE			,
		TSS_ATTACH_M2TS				,
		TSS_SET_ANGLE_MODE			,
		TSS_SET_CONNECTION_MODE		,
		TSS_CREATE					,
		TSS_GET_PROGRESS			,
		TSS_CLEAN					,
		TSS_TERMINATION				,
		TSS_ERROR					
	}		

	/// <summary>
	/// Uses sequential layout with the server name marshaled as an ANSI string pointer, for passing
	/// one server's address to native code.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]public class TSServerStruct
	{
		[MarshalAs(UnmanagedType.LPStr)]
		public string	serverName;
		public int		port;
	}

	[StructLayout(LayoutKind.Sequential)]
	public class TSRemoteStruct
	{
		/// <summary>
		/// Marshaled as a fixed inline block of 32 server entries, followed by the client name.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray , SizeConst=32)]
		public TSServerStruct[]	tsServerInfo;
		[MarshalAs(UnmanagedType.LPStr)]
		public string		clientName;
	}



	/// <summary>
	/// Holds the state of one executor. The status message is created up front, so SetStatus can
	/// write into it before any GetStatus call.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	private class TSExecuteInfo
	{
		public	TS_Wapper.ITSComp			excuteTsComp;
		public	TsStage						excuteTsCurrentStage;
		[MarshalAs(UnmanagedType.LPStr)]
		public	string						excuteTsServerName;
		public	int							excuteTsPort;
		public	StatusMsg					excuteTsStatus = new StatusMsg();
	}

	private StatusInfo		errorStatus;
	private WarningDelegate	tsCompWarningDelegate; 
	private CParamReader	paramReader;
	private CompStatus		tsCompSts;
	private ArrayList		m2tsCreateGroupList;
	private uint			tsSequenceCount;
	private uint			currentSeqCnt;
	private uint			seqIfoEsCount;
	private uint			currentESCnt;
	private CreateGroup		currentGroup;
	private TSExecuteInfo	defaultTSExecuteInfo;
	private string			currentTSFile;
	private bool			isAlreadyAttached;
	private TSExecuteInfo	[]tsExecInfoList;
	private int				currentExecNum;
	private string			currentFile;

	/// <summary>
	/// TS の実行を中断します。
	/// </summary>
	/// <returns>true固定</returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public override bool Cancel()
	{
		try
		{
			// A recorded error is kept, so a cancel after a failure still reports the failure.
			if( TSCompSts != CompStatus.COMP_STS_ERROR )
			{
				TSCompSts = CompStatus.COMP_STS_CANCEL;
			}
			for (int i = 0; i < tsExecInfoList.Length; i++)
			{
				lock(this)
				{
					if (tsExecInfoList[i].excuteTsComp != null)
					{
						tsExecInfoList[i].excuteTsComp.Cancel();
					}					
				}
			}
		}
		catch( Exception e )
		{
			if ( e.GetType() == typeof( MuxApplicationException ) )
			{
				throw e;
			}
			else
			{
				base.ThrowMuxErr( MuxStatusCode.MUX_E_COMPONENT_INT , e.Message );
			}
		}
		
		// Returns true whatever the executors' own Cancel calls reported.
		return true;
	}
	/// <summary>
	/// TS の動作を保留します。
	/// </summary>
	/// <returns>保留の成否を示す値。成功した場合は true、それ以外の場合は false。</returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public override bool Pause()
	{
		try
		{
			for (int i = 0; i < tsExecInfoList.Length; i++)
			{
				lock (this)
				{
					// Stops at the first executor that refuses, so the executors after it are left
					// running and false is returned.
					if ((tsExecInfoList[i].excuteTsComp != null) &&
						(!tsExecInfoList[i].excuteTsComp.Pause()))
					{
						return false;
					}
				}
			}
		}
		catch( Exception e )
		{
			if ( e.GetType() == typeof( MuxApplicationException ) )
			{
				throw e;
			}
			else
			{
				base.ThrowMuxErr( MuxStatusCode.MUX_E_COMPONENT_INT , e.Message );
			}
		}
		
		return true;
	}

	/// <summary>
	/// TS の動作を再開します。
	/// </summary>
	/// <returns>再開の成否を示す値。成功した場合は true、それ以外の場合は false。</returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public override bool Resume()
	{
		try
		{
			for (int i = 0; i < tsExecInfoList.Length; i++)
			{
				lock(this)

				{
					// Uses the same early exit as Pause, so one failed resume leaves the later
					// executors paused.
					if ((tsExecInfoList[i].excuteTsComp != null) &&
						!tsExecInfoList[i].excuteTsComp.Resume())
					{
						return false;
					}
				}
			}
		}
		catch( Exception e )
		{
			if ( e.GetType() == typeof( MuxApplicationException ) )
			{
				throw e;
			}
			else
			{
				base.ThrowMuxErr( MuxStatusCode.MUX_E_COMPONENT_INT , e.Message );
			}
		}
		
		return true;
	}

	/// <summary>
	/// TS の動作を終了します。
	/// </summary>
	/// <param name="millisecondsTimeout">ミリ秒単位での待機時間</param>
	/// <returns>動作の終了の成否を示す値。成功した場合は true、それ以外の場合は false。</returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	public bool Termination( int millisecondsTimeout )
	{
		bool rc = true;
		try
		{
			// With no executor list there is nothing to stop, which counts as success.
			if (tsExecInfoList == null)
			{
				return true;
			}
			for (int i = 0; i < tsExecInfoList.Length; i++)
			{
				if (tsExecInfoList[i].excuteTsComp != null)
				{
					// A failure is remembered but the loop carries on, so every executor is still
					// asked to terminate. For example, with three executors where the second
					// fails, all three are called and false is returned.
					if (!tsExecInfoList[i].excuteTsComp.Termination(millisecondsTimeout))
					{
						rc = false;
					}
				}
			}
			// The state becomes complete only when every executor has terminated.
			if (rc)
			{
				TSCompSts = CompStatus.COMP_STS_COMPLETE;
			}
		}
		catch( Exception e )
		{
			if ( e.GetType() == typeof( MuxApplicationException ) )
			{
				throw e;
			}
			else
			{
				base.ThrowMuxErr( MuxStatusCode.MUX_E_COMPONENT_INT , e.Message );
			}
		}
		return rc;
	}

	/// <summary>
	/// 引数 sm を最新のステータスにします。
	/// </summary>
	/// <param name="sm">更新するステータス</param>
	public override void GetStatus(ref StatusMsg sm )
	{
		// Reports only the executor selected by currentExecNum, not a combined view of all
		// executors.
		sm.MsgType = tsExecInfoList[currentExecNum].excuteTsStatus.MsgType;
		sm.StatusNum = tsExecInfoList[currentExecNum].excuteTsStatus.StatusNum;
		sm.pMsgStr = tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr;
		sm.pMsgStr2 = tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr2;
		sm.pFileName = tsExecInfoList[currentExecNum].excuteTsStatus.pFileName;
		sm.Perc = tsExecInfoList[currentExecNum].excuteTsStatus.Perc;
	}
	/// <summary>
	/// Error 発生時に実行するデリゲートメソッド
	/// </summary>
	/// <param name="errorInfo">エラー内容</param>
	public void CompErrDelegate( StatusInfo errorInfo )
	{
		lock(this)
		{
			try
			{
				// Only the first error is handled; later reports arrive with the state already at
				// error and change nothing.
				if (TSCompSts != CompStatus.COMP_STS_ERROR) 
				{
					// An abort error skips the cancel sweep and is only recorded.
					if (errorInfo.StatusNum != MuxCommon.MuxStatusCode.MUX_E_ABORT)
					{
						for (int i = 0; i < tsExecInfoList.Length; i++)
						{
							if (tsExecInfoList[i].excuteTsComp != null)
							{
								try
								{
									tsExecInfoList[i].excuteTsComp.Cancel();
								}
								catch (System.Runtime.Remoting.RemotingException)
								{
								}
							} 
						}
					} 
					this.errorStatus	= errorInfo;
					this.TSCompSts		= CompStatus.COMP_STS_ERROR;
				}
			}
			catch( Exception e )
			{
				if ( e.GetType() == typeof( MuxApplicationException ) )
				{
					throw e;
				}
				else
				{
					base.ThrowMuxErr( MuxStatusCode.MUX_E_COMPONENT_INT , e.Message );
				}
			}
		}		
	}

	/// <summary>
	/// Warning 発生時に実行するデリゲートメソッドです。
	/// </summary>
	/// <param name="errorInfo">エラー内容</param>
	public int CompWngDelegate( StatusInfo errorInfo )
	{
		StatusInfo _errorInfo = errorInfo;
		return tsCompWarningDelegate( _errorInfo );
	}

	/// <summary>
	/// 進捗状況を取得します。
	/// </summary>
	/// <returns>true:コンポーネントの終了</returns>
	[return: MarshalAs( UnmanagedType.U1 )]
	private bool GetProgress()
	{
		TSExecuteInfo tsExecInfo = tsExecInfoList[currentExecNum];
		ProgressRetCode eProRetCode;
		StatusInfo muxSts = new StatusInfo();
		//mux.dllのステータスを更新する。
		eProRetCode = tsExecInfo.excuteTsComp.GetProgress(out muxSts);
		// Unlike the base class, an error result still updates the status and then falls through
		// to the pause and a false return, so the caller sees the run as not finished and must
		// check the state.
		if (eProRetCode == ProgressRetCode.RET_CODE_ERROR)
		{
			this.TSCompSts = CompStatus.COMP_STS_ERROR;
		}
		StatusInfo _muxSts = muxSts;
		SetStatus(_muxSts);
		if (eProRetCode == ProgressRetCode.RET_CODE_COMPLETE)
		{
			return true;
		}
		Module.Sleep(500);
		return false;
  
	}
	[return: MarshalAs(UnmanagedType.U1)]
	private bool SetDriveType()
	{
		TSExecuteInfo tsExecInfo	= tsExecInfoList[currentExecNum];
		ITSComp comp				= tsExecInfo.excuteTsComp;
		// The current file is cleared before the drive type from the param reader is passed to the
		// current executor.
		currentFile					= "";

		return comp.SetDriveType(paramReader.GetDriveType()) ? true : false;
	}
	/// <summary>
	/// 現在のステータスを更新します。
	/// </summary>
	/// <param name="si">現在のステータス</param>
	private void SetStatus( StatusInfo si)
	{
		tsExecInfoList[currentExecNum].excuteTsStatus.StatusNum = si.StatusNum;
		tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr = si.ResultTemplate1;
		tsExecInfoList[currentExecNum].excuteTsStatus.pMsgStr2 = si.ResultTemplate2;
		tsExecInfoList[currentExecNum].excuteTsStatus.pFileName = si.FileName;
		tsExecInfoList[currentExecNum].excuteTsStatus.Perc = si.Percentage;
	}
	[return: MarshalAs(UnmanagedType.U1)]
	private bool IsAllTermination()
	{
		for (int i = 0; i < tsExecInfoList.Length; i++)
		{
			// Any executor short of TSS_TERMINATION makes the result false, and an empty list
			// yields true.
			if (tsExecInfoList[i].excuteTsCurrentStage != TsStage.TSS_TERMINATION)
			{
				return false;
			}
		}
		return true;

	}				  

	/// <summary>
	/// TSCompSts のアクセッサメソッドの定義です。
	/// </summary>
	private CompStatus TSCompSts
	{
		get
		{
			// Guarded by the executor list's monitor, so the list must exist before the state is
			// read or written. Unlike the base class, this setter accepts any value, and keeping
			// an earlier error is left to the callers' own checks.
			lock( tsExecInfoList )
			{
				return tsCompSts;
			}
		}
		set
		{
			lock( tsExecInfoList )
			{
				tsCompSts = value;
			}
		}
	}
} // CCtrl_TSComp class
}  // namespace Ctrl 
