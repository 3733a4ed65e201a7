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
		private CCtrl_TSComp.TSRemoteStruct m_tsServerStruct;
		private System.String m_XMLFile;
		private Ctrl.MuxEvent m_uiEvents;
		private CCtrl_TSComp m_pTsComp;
		private CCtrl_DBComp m_pDbComp;
		private CCtrl_FSComp m_pFsComp;
		private Ctrl.StatusMsg m_StatusMsg;
		private uint m_ProcessFlag;
		private bool m_bPause;
		private System.Threading.ManualResetEvent m_ThreadStop;
		private System.Threading.ManualResetEvent m_ThreadPause;
		private System.Threading.ManualResetEvent m_ThreadResume;
		private Ctrl.CallBackFunc m_CallBack;
		private System.Threading.Mutex MutexCallBack;

		private enum Ctrl_StatusCode
		{
			CTRL_STS_IDLE,
			CTRL_STS_INITIALIZE,
			CTRL_STS_ON_TS,
			CTRL_STS_ON_FS,
			CTRL_STS_TERMINATE,
			CTRL_STS_ERROR
		};

		private CCtrl_ProcThread.Ctrl_StatusCode m_Stage;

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
			bool rc = true;

			try
			{
				// TS COMPONENT CREATE
				MuxBase.WarningDelegate wngDelegate = new MuxBase.WarningDelegate(this.ProcThreadWngDelegate);

				
				if (pParam.CanExecuteTS() == true)
				{
					// TS Component CL CONNECT各ノードで実施
					m_pTsComp = new CCtrl_TSComp(pParam, wngDelegate, m_tsServerStruct);
					m_ProcessFlag = (uint)FlagCode.FLAG_TSCOMP;

					if (!m_pTsComp.CCtrl_TSCompInit())
						return false;
				}

				bool dballocate = pParam.GetDBAllocateProcessFlag();
				bool fsproc = pParam.GetFSProcessFlag();

				//2006/11/11 FS component created
				if (dballocate == true || fsproc == true)
				{
					m_pFsComp = new CCtrl_FSComp(pParam.CreateFSParameter(), dballocate , fsproc, wngDelegate);
					m_ProcessFlag |= (uint)FlagCode.FLAG_FSCOMP;
				}

				if (m_pTsComp != null)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ON_TS;
				}
				else if (m_pFsComp != null)
				{
					m_Stage = Ctrl_StatusCode.CTRL_STS_ON_FS;
				}
			}
			catch (System.Exception e)
			{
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
			return rc;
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
					rc = (int)this.m_pTsComp.CallNextFunc();
					this.m_pTsComp.GetStatus(ref this.m_StatusMsg);

					if ((int)FuncCode.FUNC_END == rc)
					{
						this.m_ProcessFlag &= ~((uint)FlagCode.FLAG_TSCOMP);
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
					rc = (int)FuncCode.FUNC_END;
					break;
				}
			}

			if ((int)FuncCode.FUNC_END == rc)
			{
				if ((this.m_ProcessFlag & (uint)FlagCode.FLAG_FSCOMP) != 0)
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
			m_StatusMsg.MsgType = Type;
			m_StatusMsg.StatusNum = StatusNum;
			m_StatusMsg.pMsgStr = pMsgStr;
			m_StatusMsg.pMsgStr2 = pMsgStr2;
			m_StatusMsg.pFileName = pFileName;
			m_StatusMsg.Perc = Perc;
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
				return m_pTsComp.Cancel();
			}
			else
			{
				return m_pFsComp.Cancel();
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
			else
			{
				return m_pFsComp.Pause();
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
			else
			{
				return m_pFsComp.Resume();
			}
		}

	}
}
