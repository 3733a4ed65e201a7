/*
 * Runs a MUX job on a background worker thread and exposes start, cancel, pause and resume
 * controls over it. Start builds a MuxCtrl.CCtrl_ProcThread from the project XML path, the event
 * mask, the callback, three ManualResetEvents and the optional TS server settings, then runs its
 * ThreadProc. Cancel, Pause and Resume talk to the running worker only by signalling or clearing
 * those shared events. SetTSServer must be called before Start for its settings to reach that run,
 * because Start hands over whatever m_TsRemoteStruct holds at that moment.
 */
using System;
using System.Diagnostics;
using System.Reflection;

namespace Ctrl
{
    /// <summary>MUX制御クラス</summary>
    public class CCtrl_Main
    {
        #region メンバ変数
        //デフォルトイベント
        private MuxEvent m_MuxEvents;

        //MUX制御
        private System.Threading.ManualResetEvent m_EventStop;
        /// <summary>
        /// These three events are created once and reused across runs, so each Start clears them
        /// before handing them to a new worker.
        /// </summary>
        private System.Threading.ManualResetEvent m_EventPause;
        private System.Threading.ManualResetEvent m_EventResume;

        //スレッド制御
        private MuxCtrl.CCtrl_ProcThread m_pProcClass;
        /// <summary>
        /// This thread is kept after the run ends, so Cancel and Pause can test it later.
        /// </summary>
        private System.Threading.Thread m_pProcThread;

        //XMLパス
        private String m_XMLFileName;

        //Pauseフラグ
        private bool m_bPause;

        //コールバック関数
        private CallBackFunc m_CallBack;

        //コンプリートデータ
        private MuxCtrl.CCtrl_TSComp.TSRemoteStruct  m_TsRemoteStruct;
        #endregion

        #region パブリック関数
        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]コンストラクタ</summary>
        public CCtrl_Main()
        {
            m_EventStop = new System.Threading.ManualResetEvent(false);
            m_EventPause = new System.Threading.ManualResetEvent(false);
            m_EventResume = new System.Threading.ManualResetEvent(false);
            // Null means no TS server has been set, which the summary on SetTSServer describes as
            // running locally.
            m_TsRemoteStruct = null;
        }
        
        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]ステ－タス情報の取得</summary>
        /// <param name="StatusNum">ステ－タス番号</param>
        /// <retval>ステ－タス文字列<</retval>
        public String GetStatusString(MuxCommon.MuxStatusCode StatusNum)
        {
            // Delegates to MuxBase.MuxNotice, so this needs no running job.
            return MuxBase.MuxNotice.GetStatusString(StatusNum);
        }

        /// <CreatedDate>2008/11/20</CreatedDate>
        /// <summary>[外部]MUX_DotNetのVer取得</summary>
        /// <retval>DLLバージョン</retval>
        static public String GetVersionString()
	    {
		    #region VER情報取得
            FileVersionInfo Info = null;
            Assembly asmb = null;
            asmb = Assembly.GetExecutingAssembly();

            // This reads the file version resource of the DLL on disk, not the assembly version
            // attribute.
            Info = FileVersionInfo.GetVersionInfo(asmb.Location);

            return Info.FileVersion;

            #endregion
	    }

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]MUX処理の開始</summary>
        /// <param name="XMLFileName">プロジェクトXMLパス</param>
        /// <param name="MuxEvents">通知するイベント</param>
        /// <param name="CallBack">コールバック関数</param>
        /// <retval>true:開始/false:実行中</retval>
        public bool Start(String XMLFileName, MuxEvent MuxEvents, CallBackFunc CallBack)
        {
            // Only one run at a time: a live worker makes Start refuse instead of replacing it. A
            // finished thread does not block a new Start.
            if (m_pProcThread != null && m_pProcThread.IsAlive)
            {
                return false;
            }

            m_XMLFileName = XMLFileName;
            m_MuxEvents = MuxEvents;
            m_CallBack = CallBack;
            m_bPause = false;
            // Clears signals left by a previous run, so an earlier Cancel or Pause does not stop
            // or hold the new worker at once.
            m_EventStop.Reset();
            m_EventPause.Reset();
            m_EventResume.Reset();

            m_pProcClass = new MuxCtrl.CCtrl_ProcThread(m_XMLFileName, m_MuxEvents, m_CallBack,
                m_EventStop, m_EventPause, m_EventResume, m_TsRemoteStruct);
            m_pProcThread = new System.Threading.Thread(new System.Threading.ThreadStart(m_pProcClass.ThreadProc));
            // As a background thread, the worker does not keep the process alive when the host
            // exits.
            m_pProcThread.IsBackground = true;
            m_pProcThread.Start();
            return true;
        }

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]キャンセル (処理の終了を待つ)</summary>
        /// <retval>true:正常終了/false:未実行</retval>
        public bool Cancel()
        {
            // Only a missing thread returns false. A thread that has already finished still gets
            // the stop signal and returns true at once from Join.
            if (m_pProcThread == null)
            {
                return false;
            }
            m_EventStop.Set();
            // This blocks the caller until the worker exits. m_bPause is left as it is until the
            // next Start clears it.
            m_pProcThread.Join();
            return true;
        }

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]一時停止</summary>
        /// <retval>true:正常終了/false:未実行・一時停止中</retval>
        public bool Pause()
        {
            if (m_pProcThread == null || !m_pProcThread.IsAlive || m_bPause)
            {
                return false;
            }
            // The resume event is cleared before pause is signalled, so while paused only the
            // pause event is set.
            m_EventResume.Reset();
            m_EventPause.Set();
            m_bPause = true;
            return true;
        }

        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]再開</summary>
        /// <retval>true:正常終了/false:一時停止していない</retval>
        public bool Resume()
        {
            if (!m_bPause)
            {
                return false;
            }
            // This is the reverse of Pause: pause is cleared first, then resume is signalled. It
            // does not check whether the thread is still alive.
            m_EventPause.Reset();
            m_EventResume.Set();
            m_bPause = false;
            return true;
        }

        /// <CreatedDate>2014/01/17</CreatedDate>
        /// <summary>[外部]TSサーバーの設定 (未設定はローカルで実行)</summary>
        /// <param name="ServerName">TSサーバー名</param>
        /// <param name="Port">TSサーバーのポート</param>
        /// <param name="ClientName">クライアント名</param>
        public void SetTSServer(String[] ServerName, Int32[] Port, String ClientName)
        {
            // Each call replaces the whole previous setting. Port must have at least as many
            // entries as ServerName, or the loop throws IndexOutOfRangeException.
            m_TsRemoteStruct = new MuxCtrl.CCtrl_TSComp.TSRemoteStruct();
            m_TsRemoteStruct.clientName = ClientName;
            m_TsRemoteStruct.tsServerInfo = new MuxCtrl.CCtrl_TSComp.TSServerStruct[ServerName.Length];
            for (int i = 0; i < ServerName.Length; i++)
            {
                m_TsRemoteStruct.tsServerInfo[i] = new MuxCtrl.CCtrl_TSComp.TSServerStruct();
                m_TsRemoteStruct.tsServerInfo[i].serverName = ServerName[i];
                m_TsRemoteStruct.tsServerInfo[i].port = Port[i];
            }
        }
        #endregion

        #region NU配置用のダミー
        public void jl()
        {
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
