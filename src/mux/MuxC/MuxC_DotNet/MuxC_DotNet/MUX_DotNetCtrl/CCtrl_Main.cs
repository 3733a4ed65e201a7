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
        private System.Threading.ManualResetEvent m_EventPause;
        private System.Threading.ManualResetEvent m_EventResume;

        //Luwind制御
        private MuxCtrl.CCtrl_ProcThread m_pProcClass;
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
            m_TsRemoteStruct = null;
        }
        
        /// <CreatedDate>2009/02/04</CreatedDate>
        /// <summary>[外部]ステ－タス情報の取得</summary>
        /// <param name="StatusNum">ステ－タス番号</param>
        /// <retval>ステ－タス文字列<</retval>
        public String GetStatusString(MuxCommon.MuxStatusCode StatusNum)
        {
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
            Info = null;
            asmb = Assembly.GetExecutingAssembly();

            Info = FileVersionInfo.GetVersionInfo(asmb.Location);

            String Ver = Info.FileVersion;
            return Ver;

            #endregion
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
