/*
 * Runs one muxing job on a worker thread: loads the project XML, creates the TS, DB and FS
 * components the parameters ask for, and steps them in that order until none is left. Before each
 * step the loop polls the stop and pause events and passes cancel, pause or resume to the
 * component the stage points at. After each successful step the component's status is filtered by
 * the event mask and sent to the callback. Errors and warnings arrive through two delegate methods
 * that share a mutex and the stage field, so only the first error is reported and later warnings
 * are dropped.
 */
using System;
using System.Windows.Forms;
using System.Runtime.Remoting;

using Ctrl;
using MuxBase;
using MuxCommon;
using MuxParamReader;

namespace MuxCtrl
{
	internal sealed class CCtrl_ProcThread : MuxBase.MuxNotice
	{
		/// <summary>
		/// Server list passed unchanged to the TS component; null there means a single local TS
		/// back end, a non-null value one remote back end per listed server.
		/// </summary>
		private CCtrl_TSComp.TSRemoteStruct m_tsServerStruct;
		private System.String m_XMLFile;
		/// <summary>
		/// Bit mask of Ctrl.MuxEvent flags; NotifyEventResult and the end of ThreadProc test it to
		/// decide which status messages reach the callback.
		/// </summary>
		private Ctrl.MuxEvent m_uiEvents;
		private CCtrl_TSComp m_pTsComp;
		private CCtrl_DBComp m_pDbComp;
		private CCtrl_FSComp m_pFsComp;
		/// <summary>
		/// Holds the status last copied from the active component by DoNextProcess;
		/// NotifyEventResult, the failure branch of ThreadProc and the final done message all read
		/// it.
		/// </summary>
		private Ctrl.StatusMsg m_StatusMsg;
		/// <summary>
		/// FlagCode bits for components that still have work; InitComponents sets them,
		/// DoNextProcess clears one when its component returns FUNC_END and uses the bits left to
		/// pick the next stage.
		/// </summary>
		private uint m_ProcessFlag;
		/// <summary>
		/// Set when a pause begins and cleared only on resume; if a stop ends the wait instead, it
		/// stays set and the next pass goes to the stop branch.
		/// </summary>
		private bool m_bPause;
		/// <summary>
		/// The three events belong to the caller: this class only waits on them and never sets or
		/// resets them.
		/// </summary>
		private System.Threading.ManualResetEvent m_ThreadStop;
		private System.Threading.ManualResetEvent m_ThreadPause;
		private System.Threading.ManualResetEvent m_ThreadResume;
		private Ctrl.CallBackFunc m_CallBack;
		/// <summary>
		/// Serializes the callback calls made by the two delegate methods together with their test
		/// and update of m_Stage.
		/// </summary>
		private System.Threading.Mutex MutexCallBack;

		/// <summary>
		/// Stages are compared only for equality; CTRL_STS_ERROR also serves as the mark that an
		/// error has already been sent to the callback.
		/// </summary>
		private enum Ctrl_StatusCode
		{
			CTRL_STS_IDLE,
			CTRL_STS_INITIALIZE,
			CTRL_STS_ON_TS,
			CTRL_STS_ON_DB,
			CTRL_STS_ON_FS,
			CTRL_STS_TERMINATE,
			CTRL_STS_ERROR
		};

		private CCtrl_ProcThread.Ctrl_StatusCode m_Stage;

		//================================================
		// CCtrl_ProcThread
		//
		// Constructor
		//
		// PARAMETERS
		//  String                              XMLFile       In : Project XML File
		//  Ctrl.MuxEvent                       uiEvents      In : Event Mask
		//  Ctrl.CallBackFunc                   CallBack      In : Callback
		//  ManualResetEvent                    ThreadStop    In : Stop Event
		//  ManualResetEvent                    ThreadPause   In : Pause Event
		//  ManualResetEvent                    ThreadResume  In : Resume Event
		//  CCtrl_TSComp.TSRemoteStruct         tsServerStruct In : TS Servers (null : local)
		//================================================
		internal CCtrl_ProcThread(System.String XMLFile, Ctrl.MuxEvent uiEvents, Ctrl.CallBackFunc CallBack,
			System.Threading.ManualResetEvent ThreadStop, System.Threading.ManualResetEvent ThreadPause,
			System.Threading.ManualResetEvent ThreadResume, CCtrl_TSComp.TSRemoteStruct tsServerStruct)
		{
			m_XMLFile = XMLFile;
			m_uiEvents = uiEvents;
			m_CallBack = CallBack;
			m_ThreadStop = ThreadStop;
			m_ThreadPause = ThreadPause;
			m_ThreadResume = ThreadResume;
			m_tsServerStruct = tsServerStruct;
			m_bPause = false;
			m_ProcessFlag = 0;
			// Created unowned, so the first WaitOne in either delegate method takes it.
			MutexCallBack = new System.Threading.Mutex();
			m_Stage = Ctrl_StatusCode.CTRL_STS_IDLE;
		}

		//================================================
		// ThreadProc
		//
		// MUX Thread Procedure
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		internal void ThreadProc()
		{
			// Set only when the loop leaves because of a stop request; a cancelled run never gets
			// the final MUX-end message.
			bool bCancel = false;

			try
			{
				m_Stage = Ctrl_StatusCode.CTRL_STS_INITIALIZE;

				// The reader reports warnings through ProcThreadWngDelegate, the same path the
				// components use, so its warnings are dropped too once an error has been sent.
				MuxParamReader.CParamReader pParam = new MuxParamReader.CParamReader(new MuxBase.WarningDelegate(this.ProcThreadWngDelegate));
				pParam.LoadXml(m_XMLFile);

				// InitComponents also picks the first stage. Worked case: when no component is
				// requested the stage stays CTRL_STS_INITIALIZE, DoNextProcess takes its default
				// branch with FUNC_END and no flag bits, and the first pass sets
				// CTRL_STS_TERMINATE.
				if (!InitComponents(pParam))
				{
					this.ThrowMuxErr(MuxCommon.MuxStatusCode.M1F_C_MAIN, "InitComponents");
				}

				// Each pass checks stop, then pause, then advances the active component by one
				// step; a stop wins over a pause that is set at the same time.
				while (m_Stage != Ctrl_StatusCode.CTRL_STS_TERMINATE)
				{
					// A zero timeout only polls the event, so the loop never blocks here.
					if (m_ThreadStop.WaitOne(0, false))
					{
						OnCancel();
						bCancel = true;
						break;
					}

					// The thread blocks in WaitAny until stop or resume is set. Because the events
					// are manual-reset, a pause event still set after resuming pauses the loop
					// again on the next pass.
					if (!m_bPause && m_ThreadPause.WaitOne(0, false))
					{
						m_bPause = true;
						OnPause();

						// Wait Resume or Stop
						if (System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { m_ThreadStop, m_ThreadResume }) == 1)
						{
							// Index 1 is the resume event; on index 0, the stop event, the pause
							// flag stays set and continue leads straight to OnCancel.
							m_bPause = false;
							OnResume();
						}
						continue;
					}

					// DoNextProcess returns false only for FUNC_ERROR; the component's own last
					// status becomes the error report, which also sets CTRL_STS_ERROR and so rules
					// out the final done message.
					if (!DoNextProcess())
					{
						MuxCommon.StatusInfo si = new MuxCommon.StatusInfo();
						si.StatusNum = m_StatusMsg.StatusNum;
						si.ResultTemplate1 = m_StatusMsg.pMsgStr;
						si.ResultTemplate2 = m_StatusMsg.pMsgStr2;
						si.FileName = m_StatusMsg.pFileName;
						ProcThreadErrDelegate(si);
						break;
					}

					NotifyEventResult();
				}
			}
			catch (MuxBase.MuxApplicationException e)
			{
				// Application exceptions carry their own status; any other exception is reported
				// as M1F_C_MAIN with its message as the first text.
				ProcThreadErrDelegate(e.Status);
			}
			catch (System.Exception e)
			{
				ProcThreadErrDelegate(GetDetailMsg(MuxCommon.MuxStatusCode.M1F_C_MAIN, e.Message, 0, null));
			}

			// Components Termination
			if (m_pTsComp != null) m_pTsComp.Termination(10000);
			// Like the TS component on the line above, each created component is terminated with
			// 10000 as its timeout, in the order TS, DB, FS, after any exit from the loop; the
			// results are not checked.
			if (m_pDbComp != null) m_pDbComp.Termination(10000);
			if (m_pFsComp != null) m_pFsComp.Termination(10000);

			// The MUX-end message needs a full run to CTRL_STS_TERMINATE, no stop and S_DONE_MUX
			// in the mask; it is built in m_StatusMsg with percentage 100 and does not pass
			// through NotifyEventResult.
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_TERMINATE && !bCancel && (m_uiEvents & Ctrl.MuxEvent.S_DONE_MUX) != 0)
			{
				SetStatus(Ctrl.MessageType.MSGTYPE_STATUS, MuxCommon.MuxStatusCode.MUXSTCD_MUX_END,
					MuxBase.MuxNotice.GetStatusString(MuxCommon.MuxStatusCode.MUXSTCD_MUX_END), "", "", 100);
				m_CallBack(m_StatusMsg);
			}
		}

		//================================================
		// ProcThreadErrDelegate
		//
		// Error Report (MSGTYPE_ERROR, once)
		//
		// PARAMETERS
		//  MuxCommon.StatusInfo ErrorInfo   In : Status Information	
		//================================================
		internal void ProcThreadErrDelegate(MuxCommon.StatusInfo ErrorInfo)
		{
			try
			{
				// Only a call made while the stage is not CTRL_STS_ERROR sends anything; it
				// switches the stage, so later errors and every later warning are discarded. The
				// error goes out as MSGTYPE_ERROR with percentage 0.
				MutexCallBack.WaitOne();

				if (m_Stage != Ctrl_StatusCode.CTRL_STS_ERROR)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ERROR;

					Ctrl.StatusMsg sm = new Ctrl.StatusMsg();
					sm.Perc = 0;
					sm.StatusNum = ErrorInfo.StatusNum;
					sm.MsgType = Ctrl.MessageType.MSGTYPE_ERROR;
					sm.pFileName = ErrorInfo.FileName;
					sm.pMsgStr = ErrorInfo.ResultTemplate1;
					sm.pMsgStr2 = ErrorInfo.ResultTemplate2;

					m_CallBack(sm);
				}
			}
			finally
			{
				// Released in finally so an exception from the callback does not leave the mutex
				// held.
				MutexCallBack.ReleaseMutex();
			}
		}

		//================================================
		// ProcThreadWngDelegate
		//
		// TS Component Warning Delegate
		//
		// PARAMETERS
		//  MuxCommon.StatusInfo ErrorInfo   In : Status Information	
		//
		//  int                  return     Out : Error Return Code
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		internal int ProcThreadWngDelegate(MuxCommon.StatusInfo ErrorInfo)
		{
			// Stays -1 when the warning is dropped because an error was already sent; otherwise
			// the callback's answer is returned to whoever raised the warning.
			int rc = -1;

			try
			{
				MutexCallBack.WaitOne();

				if (m_Stage != Ctrl_StatusCode.CTRL_STS_ERROR)
				{
					Ctrl.StatusMsg sm = new Ctrl.StatusMsg();
					sm.Perc = 0;
					sm.StatusNum = ErrorInfo.StatusNum;
					sm.MsgType = Ctrl.MessageType.MSGTYPE_WARNING;
					sm.pFileName = ErrorInfo.FileName;
					sm.pMsgStr = ErrorInfo.ResultTemplate1;
					sm.pMsgStr2 = ErrorInfo.ResultTemplate2;
		
					rc = m_CallBack(sm);
				}
			}
			finally
			{
				MutexCallBack.ReleaseMutex();
			}
			return rc;
		}

		//================================================
		// InitComponents
		//
		// Components Initialize
		//
		// PARAMETERS
		//  MuxParamReader.CParamReader pParam In : Parameter reader	
		//
		//  bool                     return    Out : Process Result
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private bool InitComponents(MuxParamReader.CParamReader pParam)
		{
			try
			{
				// TS COMPONENT CREATE
				MuxBase.WarningDelegate wngDelegate = new MuxBase.WarningDelegate(this.ProcThreadWngDelegate);

				
				// The TS component comes first; if its init reports false, InitComponents returns
				// false and ThreadProc raises an M1F_C_MAIN error.
				if (pParam.CanExecuteTS() == true)
				{
					// TS Component CL CONNECT各ノードで実施
					m_pTsComp = new CCtrl_TSComp(pParam, wngDelegate, m_tsServerStruct);
					// Plain assignment works here because no other bit has been set yet; the later
					// components OR their bits in.
					m_ProcessFlag = (uint)FlagCode.FLAG_TSCOMP;

					if (!m_pTsComp.CCtrl_TSCompInit())
						return false;
				}

				// Both flags are read once and decide the two remaining components.
				bool dballocate = pParam.GetDBAllocateProcessFlag();
				bool fsproc = pParam.GetFSProcessFlag();

				// DB Component
				if (dballocate == true)
				{
					m_pDbComp = new CCtrl_DBComp(pParam.CreateDBParameter(), wngDelegate);
					m_ProcessFlag |= (uint)FlagCode.FLAG_DBCOMP;
				}

				//2006/11/11 FS component created
				if (dballocate == true || fsproc == true)
				{
					// The FS component is created whenever either flag is set and receives both,
					// so asking for DB allocation also queues an FS stage after the DB stage.
					m_pFsComp = new CCtrl_FSComp(pParam.CreateFSParameter(), dballocate , fsproc, wngDelegate);
					m_ProcessFlag |= (uint)FlagCode.FLAG_FSCOMP;
				}

				// The first stage is the first component that exists in the order TS, DB, FS; if
				// none exists the stage stays CTRL_STS_INITIALIZE.
				if (m_pTsComp != null)
				{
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
			catch (System.Exception e)
			{
				// The type test is exact: a MuxApplicationException is rethrown to keep its
				// status, while any other exception, subclasses included, goes to ThrowMuxErr as
				// M1F_C_MAIN with its message.
				if (e.GetType() == typeof(MuxBase.MuxApplicationException))
				{
					throw (e);
				}
				else
				{
					this.ThrowMuxErr(MuxCommon.MuxStatusCode.M1F_C_MAIN, e.Message);
				}
				return false;
			}
			return true;
		}

		//================================================
		// DoNextProcess
		//
		// Call Component Process
		//
		// PARAMETERS
		//  void
		//
		//  bool      return     Out : Call Component Result
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private bool DoNextProcess()
		{
			int rc;

			// TS Process
			switch (m_Stage)
			{
				case Ctrl_StatusCode.CTRL_STS_ON_TS:
				{
					// Each stage makes one CallNextFunc call per pass and then copies the
					// component's status into m_StatusMsg whatever the result, so
					// NotifyEventResult and the error path see the latest status.
					rc = (int)this.m_pTsComp.CallNextFunc();
					this.m_pTsComp.GetStatus(ref this.m_StatusMsg);

					if ((int)FuncCode.FUNC_END == rc)
					{
						// Clearing the bit removes this component from the choice of next stage
						// made below.
						this.m_ProcessFlag &= ~((uint)FlagCode.FLAG_TSCOMP);
					}
					break;
				}
				case Ctrl_StatusCode.CTRL_STS_ON_DB:
				{
					rc = (int)this.m_pDbComp.CallNextFunc();
					this.m_pDbComp.GetStatus(ref this.m_StatusMsg);

					if ((int)FuncCode.FUNC_END == rc)
					{
						this.m_ProcessFlag &= ~((uint)FlagCode.FLAG_DBCOMP);
					}
					break;
				}
				case Ctrl_StatusCode.CTRL_STS_ON_FS:
				{
					rc = (int)this.m_pFsComp.CallNextFunc();
					this.m_pFsComp.GetStatus(ref this.m_StatusMsg);

					if ((int)FuncCode.FUNC_END == rc)
					{
						this.m_ProcessFlag &= ~((uint)FlagCode.FLAG_FSCOMP);
					}
					break;
				}
				default:
				{
					// A stage without a component, such as CTRL_STS_INITIALIZE when nothing was
					// requested, counts as finished at once.
					rc = (int)FuncCode.FUNC_END;
					break;
				}
			}

			// Worked example: with TS and FS requested, TS reporting FUNC_END clears its bit, no
			// DB bit is set, so the stage becomes CTRL_STS_ON_FS; when FS then ends no bits remain
			// and the stage becomes CTRL_STS_TERMINATE. Results other than FUNC_END keep the
			// current stage for the next pass.
			if ((int)FuncCode.FUNC_END == rc)
			{
				if ((this.m_ProcessFlag & (uint)FlagCode.FLAG_DBCOMP) != 0)
				{
					// Next Stage is DataBase Process
					this.m_Stage = Ctrl_StatusCode.CTRL_STS_ON_DB;
				}
				else if ((this.m_ProcessFlag & (uint)FlagCode.FLAG_FSCOMP) != 0)
				{
					// Next Stage is FileSystem Process
					this.m_Stage = Ctrl_StatusCode.CTRL_STS_ON_FS;
				}
				else
				{
					// All Process　TERMINATE
					this.m_Stage = Ctrl_StatusCode.CTRL_STS_TERMINATE;
				}
			}

			// A FUNC_END result still returns true, so ThreadProc reports the status before the
			// loop sees the new stage.
			if ((int)FuncCode.FUNC_ERROR == rc)
			{
				return false;
			}

			return true;
		}

		//================================================
		// SetStatus
		//
		// Set StatusMessage
		//
		// PARAMETERS
		//  Ctrl.MessageType          Type       In : Message Type
		//  MuxCommon.MuxStatusCode   StatusNum  In : Status Code
		//  String                    pMsgStr    In : Message 1
		//  String                    pMsgStr2   In : Message 2
		//  String                    pFileName  In : File Name
		//  float                     Perc       In : Percentage
		//
		//  void                  : Out : 
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private void SetStatus(Ctrl.MessageType Type, MuxCommon.MuxStatusCode StatusNum, String pMsgStr, String pMsgStr2, String pFileName, float Perc)
		{
			// Overwrites every field of m_StatusMsg; ThreadProc uses it only for the final MUX-end
			// message.
			m_StatusMsg.MsgType = Type;
			m_StatusMsg.StatusNum = StatusNum;
			m_StatusMsg.pMsgStr = pMsgStr;
			m_StatusMsg.pMsgStr2 = pMsgStr2;
			m_StatusMsg.pFileName = pFileName;
			m_StatusMsg.Perc = Perc;
		}

		//================================================
		// NotifyEventResult
		//
		// Send Status Message selected by Event Mask
		//================================================
		private void NotifyEventResult()
		{
			//	judge to send msg or not.
			bool bSendFlag = false;

			// The case is chosen by StatusNum's numeric value minus 101, so a StatusNum 101 above
			// a MuxStatusCode value is handled as that value.
			switch ((MuxStatusCode)((int)m_StatusMsg.StatusNum - 101))
			{
				case MuxStatusCode.MUXINFO_FILEPERC_TS:
					if (((m_uiEvents & MuxEvent.S_FILE_PERC_TS) != 0) &&
					  (m_StatusMsg.pFileName != null && m_StatusMsg.pFileName.Length > 0))
					{
						bSendFlag = true;
					}
					// A percentage of -1 marks a file-done message here; a message with a file
					// name and -1 is sent if either mask bit is set.
					if ((m_uiEvents & MuxEvent.S_FILE_DONE_TS) != 0 && m_StatusMsg.Perc == -1)
					{
						bSendFlag = true;
					}
					break;

				case MuxStatusCode.MUXINFO_FILEPERC_DB:
					// For the DB component only file-done messages with -1 can pass; progress with
					// a file name is never sent.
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

				// Process-done messages pass only when their own mask bit is set.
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
				default:
					// Every status not matched above, including the listed info codes, is sent
					// regardless of the mask.
					bSendFlag = true;
					break;
			}

			// A message filtered out is dropped and ThreadProc goes on with the next step.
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
			// The callback's return value is not used for status messages.
			m_CallBack(Msg);
		}

		//================================================
		// OnCancel
		//
		// Cancel Function
		//
		// PARAMETERS
		//  void
		//
		//  bool        return  Out : 
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private bool OnCancel()
		{
			// call function according to component
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				// Only the component named by the current stage is cancelled; the others are left
				// to the termination after the loop.
				return m_pTsComp.Cancel();
			}
			else if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Cancel();
			}
			else
			{
				// Every other stage, including CTRL_STS_ON_FS and CTRL_STS_INITIALIZE, is routed
				// to the FS component if one exists and otherwise succeeds; ThreadProc ignores the
				// result.
				return m_pFsComp == null || m_pFsComp.Cancel();
			}
		}

		//================================================
		// OnPause
		//
		// Pause Function
		//
		// PARAMETERS
		//  void
		//
		//  bool        return  Out :
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private bool OnPause()
		{
			// call function according to component
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				return m_pTsComp.Pause();
			}
			else if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Pause();
			}
			else
			{
				// As in OnCancel, stages other than TS and DB go to the FS component or succeed
				// when there is none.
				return m_pFsComp == null || m_pFsComp.Pause();
			}
		}

		//================================================
		// OnResume
		//
		// Resume Function
		//
		// PARAMETERS
		//  void
		//
		//  bool        return  Out :
		//
		// CHANGE HISTORY
		//
		// 2006/11/28  created
		//================================================
		private bool OnResume()
		{
			// call function according to component
			if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_TS)
			{
				return m_pTsComp.Resume();
			}
			else if (m_Stage == Ctrl_StatusCode.CTRL_STS_ON_DB)
			{
				return m_pDbComp.Resume();
			}
			else
			{
				// Same routing as OnPause; the stage does not change during the wait, so the
				// resume reaches the component that was paused.
				return m_pFsComp == null || m_pFsComp.Resume();
			}
		}

	}
}
