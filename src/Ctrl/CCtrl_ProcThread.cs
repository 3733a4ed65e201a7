/*
 * Drives a sequence of up to three processing components (TS, then DB, then FS) for one job and
 * forwards their status to a single upper-level callback. InitComponents builds the components
 * that the parameters ask for and sets a bit for each in m_ProcessFlag. DoNextProcess is then
 * called repeatedly to advance the current stage until its component reports completion or error.
 * m_StatusMsg carries the latest status from a component to NotifyEventResult, which filters it
 * against the m_uiEvents mask. Child threads report warnings and errors through the two delegates,
 * which share MutexCallBack so callbacks never overlap.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using DBW;
using MFile;
using MPGTS;
using MuxParamReader;
using MuxCommon;

namespace Ctrl
{
	internal sealed class CCtrl_ProcThread : MuxNotice
	{
		/// <summary>
		/// Passed unchanged to the TS component's constructor.
		/// </summary>
		private CCtrl_TSComp.TSRemoteStruct m_tsServerStruct;
		//---
		//	Call From Child Thread
		internal void ProcThreadErrDelegate(StatusInfo ErrorInfo)
		{
			try
			{
				MutexCallBack.WaitOne();
				// Only the first error is reported: setting the stage to ERROR makes every later
				// error, and every later warning, skip the callback.
				if (m_Stage != Ctrl_StatusCode.CTRL_STS_ERROR)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ERROR;
					StatusMsg Msg = new StatusMsg
					{
						Perc = 0,
						StatusNum = ErrorInfo.StatusNum,
						MsgType = MessageType.MSGTYPE_ERROR,
						pFileName = ErrorInfo.FileName,
						pMsgStr = ErrorInfo.ResultTemplate1,
						pMsgStr2 = ErrorInfo.ResultTemplate2
					};

					m_CallBack(Msg);
				}
			}
			finally
			{
				MutexCallBack.ReleaseMutex();
			}
		}


		//---
		//	Called From Child Thread
		internal int ProcThreadWngDelegate(StatusInfo ErrorInfo)
		{
			// Stays -1 when the job is already in the error stage, so the caller can tell that no
			// callback was made.
			int iRet = -1;

			try
			{
				MutexCallBack.WaitOne();
				if (m_Stage != Ctrl_StatusCode.CTRL_STS_ERROR)
				{
					//	send msg to upper stage.
					StatusMsg Msg = new StatusMsg
					{
						Perc = 0,
						StatusNum = ErrorInfo.StatusNum,
						MsgType = MessageType.MSGTYPE_WARNING,
						pFileName = ErrorInfo.FileName,
						pMsgStr = ErrorInfo.ResultTemplate1,
						pMsgStr2 = ErrorInfo.ResultTemplate2
					};

					// The upper stage's return value is handed back to the component that raised
					// the warning.
					iRet = m_CallBack(Msg);
				}
			}
			finally
			{
				MutexCallBack.ReleaseMutex();
			}

			return iRet;
		}



		[return: MarshalAs(UnmanagedType.U1)]
		private bool InitComponents(CParamReader pParam)
		{
			try
			{
				// A single warning delegate is shared by all three components, so their warnings
				// are serialized by MutexCallBack.
				Debug.Assert(pParam != null);
				//	create warning callback function
				WarningDelegate pWarnDelegate = ProcThreadWngDelegate;

				//	Module including Demux doesn't have to be initialized.
				if (pParam.CanExecuteTS())
				{
					//	Initialize TSComp.
					m_pTsComp = new CCtrl_TSComp(pParam, pWarnDelegate, m_tsServerStruct);
					// TS assigns the flag outright, while DB and FS OR their bits in, so TS must
					// be set up before the others.
					m_ProcessFlag = (uint)Ctrl_ProcessFlag.CTRL_TSPROC;
					//	must be called after all initialization is done
					if (!m_pTsComp.CCtrl_TSCompInit())
					{
						// Returning here skips DB and FS setup and leaves m_Stage unset.
						return false;
					}
				}

				//	if input file is set, process it.
				if (pParam.IsFileToAnalyzeExist())
				{
					//	Initialize DBComp.
					m_pDbComp = new CCtrl_DBComp(pParam, pWarnDelegate);

					m_ProcessFlag |= (uint)Ctrl_ProcessFlag.CTRL_DBPROC;
				}

				//	judge whether we have to begin FileSystem processing
				if (pParam.GetFSProcessFlag() == true)
				{
					//	Initialize FSComp.
					m_pFsComp = new CCtrl_FSComp(pParam, pWarnDelegate);

					m_ProcessFlag |= (uint)Ctrl_ProcessFlag.CTRL_FSPROC;
				}

				//	set first stage
				if (m_pTsComp != null)
				{
					// The first stage follows the fixed order TS, DB, FS; if no component was
					// created, m_Stage is left unchanged and the method still returns true.
					m_Stage = Ctrl_StatusCode.CTRL_STS_ON_TS;
				}
				else if (m_pDbComp != null)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ON_DB;
				}
				else if (m_pFsComp != null)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ON_FS;
				}
			}
			catch (Exception ex)
			{
				// Only the exact MuxApplicationException type is rethrown; any other exception,
				// including a subclass, is converted into a MUXERR_MALLOC error.
				if (ex.GetType() == typeof(MuxApplicationException))
				{
					throw ex;
				}
				ThrowMuxErr(MuxStatusCode.MUXERR_MALLOC, ex.Message);
				return false;
			}

			return true;
		}


		
		//---
		//	Execute
		[return: MarshalAs(UnmanagedType.U1)]
		private bool DoNextProcess()
		{
			int iFuncType;

			// A stage with no case here, such as TERMINATE, falls straight through to the
			// next-stage choice below.
			switch (m_Stage)
			{
				case Ctrl_StatusCode.CTRL_STS_ON_TS:
					iFuncType = (int)m_pTsComp.CallNextFunc();
					// Status is fetched after every call, even on error, so m_StatusMsg always
					// holds the component's latest report.
					m_pTsComp.GetStatus(ref m_StatusMsg);
					if (iFuncType == (int)CompStatus.COMP_STS_ERROR)
					{
						return false;
					}
					else if (iFuncType == (int)CompStatus.COMP_STS_COMPLETE)
					{
						// Clearing the TS bit means the next-stage choice below can never pick TS
						// again.
						m_ProcessFlag &= ~(uint)Ctrl_ProcessFlag.CTRL_TSPROC;
					}
					else
					{
						// Any result other than error or complete keeps the current stage for the
						// next call.
						return true;
					}
					break;

				case Ctrl_StatusCode.CTRL_STS_ON_DB:
					iFuncType = (int)m_pDbComp.CallNextFunc();
					m_pDbComp.GetStatus(ref m_StatusMsg);
					if (iFuncType == (int)CompStatus.COMP_STS_ERROR)
					{
						return false;
					}
					else if (iFuncType == (int)CompStatus.COMP_STS_COMPLETE)
					{
						m_ProcessFlag &= ~(uint)Ctrl_ProcessFlag.CTRL_DBPROC;
					}
					else
					{
						return true;
					}
					break;

				case Ctrl_StatusCode.CTRL_STS_ON_FS:
					iFuncType = (int)m_pFsComp.CallNextFunc();
					m_pFsComp.GetStatus(ref m_StatusMsg);
					if (iFuncType == (int)CompStatus.COMP_STS_ERROR)
					{
						return false;
					}
					else if (iFuncType == (int)CompStatus.COMP_STS_COMPLETE)
					{
						m_ProcessFlag &= ~(uint)Ctrl_ProcessFlag.CTRL_FSPROC;
					}
					else
					{
						return true;
					}
					break;
			}

			//	judge next stage
			if ((m_ProcessFlag & (uint)Ctrl_ProcessFlag.CTRL_DBPROC) != 0)
			{
				m_Stage = Ctrl_StatusCode.CTRL_STS_ON_DB;
			}
			else if ((m_ProcessFlag & (uint)Ctrl_ProcessFlag.CTRL_FSPROC) != 0)
			{
				m_Stage = Ctrl_StatusCode.CTRL_STS_ON_FS;
			}
			else
			{
				m_Stage = Ctrl_StatusCode.CTRL_STS_TERMINATE;
			}

			return true;
		}

		/// <summary>
		/// Overwrites all six fields of m_StatusMsg, which NotifyEventResult later copies out.
		/// </summary>
		private void SetStatus(MessageType Type, MuxStatusCode StatusNum, string pMsgStr,
		  string pMsgStr2, string pFileName, float Perc)
		{
			m_StatusMsg.MsgType = Type;
			m_StatusMsg.StatusNum = StatusNum;
			m_StatusMsg.pMsgStr = pMsgStr;
			m_StatusMsg.pMsgStr2 = pMsgStr2;
			m_StatusMsg.pFileName = pFileName;
			m_StatusMsg.Perc = Perc;
		}

		private void NotifyEventResult()
		{
			//	judge to send msg or not.
			bool bSendFlag = false;

			// The status number is shifted down by 101 before matching, so a StatusNum equal to a
			// case value plus 101 selects that case.
			switch ((MuxStatusCode)((int)m_StatusMsg.StatusNum - 101))
			{
				case MuxStatusCode.MUXINFO_FILEPERC_TS:
					// Per-file progress is sent only when a file name is present; a Perc of -1 is
					// what the file-done flags react to.
					if (((m_uiEvents & MuxEvent.S_FILE_PERC_TS) != 0) &&
					  (m_StatusMsg.pFileName != null && m_StatusMsg.pFileName.Length > 0))
					{
						bSendFlag = true;
					}
					if ((m_uiEvents & MuxEvent.S_FILE_DONE_TS) != 0 && m_StatusMsg.Perc == -1)
					{
						bSendFlag = true;
					}
					break;

				// DB has no per-file progress event, only the file-done event at Perc -1.
				case MuxStatusCode.MUXINFO_FILEPERC_DB:
					if ((m_uiEvents & MuxEvent.S_FILE_DONE_DB) != 0 && m_StatusMsg.Perc == -1)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_FILEPERC_FS:
					if (((m_uiEvents & MuxEvent.S_FILE_PERC_FS) != 0) &&
					  (m_StatusMsg.pFileName != null && m_StatusMsg.pFileName.Length > 0))
					{
						bSendFlag = true;
					}
					if ((m_uiEvents & MuxEvent.S_FILE_DONE_FS) != 0 && m_StatusMsg.Perc == -1)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_PROC_DONE_TS:
					if ((m_uiEvents & MuxEvent.S_PROC_DONE_TS) != 0)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_PROC_DONE_DB:
					if ((m_uiEvents & MuxEvent.S_PROC_DONE_DB) != 0)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_PROC_DONE_FS:
					if ((m_uiEvents & MuxEvent.S_PROC_DONE_FS) != 0)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_MUXRESULT:
					if ((m_uiEvents & MuxEvent.W_MUX) != 0)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_SM8:
				case MuxStatusCode.MUXINFO_SM7:
				case MuxStatusCode.MUXINFO_SM6:
				case MuxStatusCode.MUXINFO_SM5:
				case MuxStatusCode.MUXINFO_SM4:
				case MuxStatusCode.MUXINFO_SM3:
				case MuxStatusCode.MUXINFO_SM2:
				case MuxStatusCode.MUXINFO_SM1:
				case MuxStatusCode.MUXINFO_SM0:
				case MuxStatusCode.MUXINFO_FIJ:
				case MuxStatusCode.MUXINFO_FIB:
				case MuxStatusCode.MUXINFO_FIA:
				case MuxStatusCode.MUXINFO_FIACheck:
				case MuxStatusCode.MUXINFO_TS_NONCOMPLIANT_BIT:
				case MuxStatusCode.MUXINFO_VRMM:
				case MuxStatusCode.MUXINFO_PCRHIST:
				case MuxStatusCode.MUXINFO_PIDHIST:
				case MuxStatusCode.MUXINFO_BITHST_TS:
				// Every status not listed above, and each listed result code, is always sent
				// regardless of m_uiEvents.
				default:
					bSendFlag = true;
					break;
			}

			if (bSendFlag == false)
			{
				return;
			}

			//	send Msg
			StatusMsg Msg = new StatusMsg();
			Msg.MsgType = m_StatusMsg.MsgType;
			Msg.StatusNum = m_StatusMsg.StatusNum;
			Msg.Perc = m_StatusMsg.Perc;
			Msg.pFileName = m_StatusMsg.pFileName;
			Msg.pMsgStr = m_StatusMsg.pMsgStr;
			Msg.pMsgStr2 = m_StatusMsg.pMsgStr2;
			m_CallBack(Msg);
		}



		//---
		//	react the call of cancel
		[return: MarshalAs(UnmanagedType.U1)]
		private bool OnCancel()
		{
			// Any stage other than TS or DB is routed to the FS component; OnPause and OnResume
			// use the same routing.
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				return m_pTsComp.Cancel();
			}

			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Cancel();
			}

			return m_pFsComp.Cancel();
		}

		//---
		//	react the call of pause
		[return: MarshalAs(UnmanagedType.U1)]
		private bool OnPause()
		{
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				return m_pTsComp.Pause();
			}

			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Pause();
			}

			return m_pFsComp.Pause();
		}
		//---
		//	react the call of resume
		[return: MarshalAs(UnmanagedType.U1)]
		private bool OnResume()
		{
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				return m_pTsComp.Resume();
			}

			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Resume();
			}

			return m_pFsComp.Resume();
		}

		private string m_XMLFile;
		/// <summary>
		/// Bit mask of MuxEvent values that decides which status messages NotifyEventResult
		/// forwards.
		/// </summary>
		private MuxEvent m_uiEvents;
		//	process component
		private CCtrl_TSComp m_pTsComp;
		private CCtrl_RTSComp m_Ctrl_RTSComp;
		private CCtrl_DBComp m_pDbComp;
		private CCtrl_FSComp m_pFsComp;
		//	status msg
		private StatusMsg m_StatusMsg;
		private StatusMsg m_FileStatus;
		//	flag
		private uint m_ProcessFlag;
		private bool m_bPause;
		//	Thread Handling
		private ManualResetEvent m_ThreadStop;
		private ManualResetEvent m_ThreadPause;
		private ManualResetEvent m_ThreadResume;
		//	Callback
		private CallBackFunc m_CallBack;	//	delegate method

		//	Mutex is in charge of the call back for each component.
		Mutex MutexCallBack;
		//	stage of process
		Ctrl_StatusCode m_Stage;

		//	status code
		enum Ctrl_StatusCode
		{
			CTRL_STS_IDLE = 0x0000,
			CTRL_STS_INITIALIZE,
			CTRL_STS_ON_TS,
			CTRL_STS_ON_DB,
			CTRL_STS_ON_FS,
			CTRL_STS_TERMINATE,
			/// <summary>
			/// Once set, this stage blocks further error and warning callbacks.
			/// </summary>
			CTRL_STS_ERROR
		}

		//	process flag
		enum Ctrl_ProcessFlag : uint
		{
			/// <summary>
			/// Distinct bits, so several components can be pending at once in m_ProcessFlag.
			/// </summary>
			CTRL_TSPROC = 0x0001,
			CTRL_DBPROC = 0x0002,
			CTRL_FSPROC = 0x0004
		}
	}

}
