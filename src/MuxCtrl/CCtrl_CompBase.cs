/*
 * Wraps an IMuxComp component behind the controller interface and reports its state as status
 * messages. Initialize, Pause, Resume, Cancel and Termination first post a status string through
 * the derived SetStatus, then pass the call to m_IComponent, which must be assigned before any of
 * them runs. The lock-guarded CompSts is moved by the error delegate, Cancel, Termination and
 * GetProgress, and it stays at error once set. CheckCompSts turns that state into a result, and
 * GetStatus copies the last stored message out to the caller.
 */
using System;
using MuxBase;
using MuxCommon;

namespace MuxCtrl
{
    abstract class CCtrl_CompBase : MuxWNotice, IMUXCtrl
    {
        protected CCtrl_CompBase(MuxBase.WarningDelegate pWD) : base(pWD)
        {
            // Kept so CompBaseWngDelegate can pass warnings straight to the same delegate.
            m_PTWD = pWD;
        }

        public abstract CompStatus CallNextFunc();
        abstract protected bool Complete();
        abstract protected void SetStatus(string msgStr, string fileName, float perc);

        public override void GetStatus(ref Ctrl.StatusMsg pSts)
        {
            // Copies field by field, so the caller gets whatever SetStatus or CheckCompSts stored
            // most recently.
            pSts.MsgType = m_statusMsg.MsgType;
            pSts.StatusNum = m_statusMsg.StatusNum;
            pSts.pMsgStr = m_statusMsg.pMsgStr;
            pSts.pMsgStr2 = m_statusMsg.pMsgStr2;
            pSts.pFileName = m_statusMsg.pFileName;
            pSts.Perc = m_statusMsg.Perc;
        }

        public void CompBaseErrDelegate(MuxCommon.StatusInfo errorInfo)
        {
            // Each call overwrites the stored error info, but the CompSts setter keeps the state
            // at error after the first call.
            errorStatus = errorInfo;

            CompSts = CompStatus.COMP_STS_ERROR;
        }

        public int CompBaseWngDelegate(MuxCommon.StatusInfo errorInfo)
        {
            return m_PTWD(errorInfo);
        }

        public override System.Boolean Cancel()
        {
            SetStatus("Cancel", "", 0);

            // A cancel is recorded only when no error has been recorded, so an earlier error still
            // wins.
            if (CompSts != CompStatus.COMP_STS_ERROR)
            {
                CompSts = CompStatus.COMP_STS_CANCEL;
            }

            // The component is cancelled even when the state is already error.
            if (!m_IComponent.Cancel())
            {
                return false;
            }

            return true;
        }

        public override System.Boolean Pause()
        {
            SetStatus("Pause", "", 0);

            if (!m_IComponent.Pause())
            {
                return false;
            }

            return true;
        }

        public override System.Boolean Resume()
        {
            SetStatus("Resume", "", 0);

            if (!m_IComponent.Resume())
            {
                return false;
            }

            return true;
        }

        public System.Boolean Termination(int millisecondsTimeout)
        {
            if (!m_IComponent.Termination(millisecondsTimeout))
            {
                return false;
            }

            // Runs only when the component finishes within the timeout. If an error was recorded,
            // the setter keeps it.
            CompSts = CompStatus.COMP_STS_COMPLETE;

            return true;
        }

        protected System.Boolean Initialize()
        {
            SetStatus("Initilize", "", 0);

            if (!m_IComponent.Initialize())
            {
                return false;
            }

            return true;
        }

        protected System.Boolean GetProgress()
        {
            ProgressRetCode RetCode;
            StatusInfo statusInfo = new StatusInfo();

            RetCode = m_IComponent.GetProgress(out statusInfo);

            if (RetCode == ProgressRetCode.PROGRESS_ERROR)
            {
                // Error details are not copied here; CheckCompSts moves errorStatus into the
                // status message.
                CompSts = CompStatus.COMP_STS_ERROR;

                return false;
            }
            else if (RetCode == ProgressRetCode.PROGRESS_COMPLETE)
            {
                SetStatus(statusInfo);

                return true;
            }

            // The component is still running, so the loop waits 500 ms before publishing interim
            // progress and returning false. This limits a polling loop to about two calls a
            // second.
            Module1.Sleep(500);

            SetStatus(statusInfo);

            return false;
        }

        // エラーならエラー情報をステータスに置く
        protected CompStatus CheckCompSts()
        {
            if (CompSts == CompStatus.COMP_STS_ERROR)
            {
                SetStatus(errorStatus);
                // SetStatus(StatusInfo) always sets the status type, so the type is switched to
                // error afterwards.
                m_statusMsg.MsgType = Ctrl.MessageType.MSGTYPE_ERROR;
                return CompStatus.COMP_STS_ERROR;
            }
            if (CompSts == CompStatus.COMP_STS_CANCEL)
            {
                return CompStatus.COMP_STS_CANCEL;
            }
            return CompStatus.COMP_STS_NORMAL;
        }

        virtual protected void SetStatus(StatusInfo si)
        {
            m_statusMsg.MsgType = Ctrl.MessageType.MSGTYPE_STATUS;
            m_statusMsg.StatusNum = si.StatusNum;
            m_statusMsg.pMsgStr = si.ResultTemplate1;
            m_statusMsg.pMsgStr2 = si.ResultTemplate2;
            m_statusMsg.pFileName = si.FileName;
            m_statusMsg.Perc = si.Percentage;			
        }

        string m_CurrentFile = null;
        protected string m_currentFile
        {
            get
            {
                return m_CurrentFile;
            }
            set
            {
                // Replaces forward slashes with backslashes; for example, "a/b.txt" becomes
                // "a\b.txt". The value must not be null, because Replace is called on it.
                m_CurrentFile = value.Replace("/", @"\");
            }
        }

        CompStatus _m_CompSts = CompStatus.COMP_STS_NORMAL;
        protected CompStatus CompSts
        {
            get
            {
                // The lock keeps reads and writes in order when the error delegate and the
                // controller thread touch this state at the same time.
                lock (this)
                {
                    return _m_CompSts;
                }
            }

            set
            {
                lock (this)
                {
                    // Error is a final state: later cancel, complete or normal writes are dropped.
                    if (_m_CompSts != CompStatus.COMP_STS_ERROR)
                    {
                        _m_CompSts = value;						
                    }
                }
            }
        }
        protected MuxBase.WarningDelegate m_PTWD;
        protected MuxCommon.StatusInfo errorStatus;
        protected Ctrl.StatusMsg m_statusMsg;
        protected MuxBase.IMuxComp m_IComponent;
    }
}
