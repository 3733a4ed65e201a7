/*
 * Wraps a CDBComp as the running component of the shared control base. The constructor hooks the
 * component's error and warning callbacks to the base handlers and stores the component in
 * m_IComponent, so the base class's progress polling, cancel, pause and resume all act on it.
 * Stage tracking starts at DBS_INITIALIZE rather than DBS_IDLE. Clean unloads the component and
 * resets the status, and the string-based status updates made here carry the DB component code.
 */
using System.Runtime.InteropServices;
using System.Xml.Schema;

using MuxParamReader;
using MuxTool;
using MuxCommon;
using MuxFileConst;
using MuxFile;

using DBComp;

namespace Ctrl
{
	/// <summary>
	/// DB のコントロールを行うクラスです。
	/// </summary>
	internal sealed partial class CCtrl_DBComp : CCtrl_CompBase
	{
		#region 公開メソッド

		/// <summary>
		/// CCtrl_DBComp クラスのコンストラクタ
		/// </summary>
		/// <param name="pReader">モード確定用 ParamReader</param>
		internal CCtrl_DBComp( CParamReader pReader , WarningDelegate	pWD ) : base( pReader, pWD )
		{

			//DB_Wapperのインスタンスを生成する。
			m_DbComp = new CDBComp( new ErrorDelegate( this.CompBaseErrDelegate ) , new WarningDelegate( this.CompBaseWngDelegate ));
			
			//CCtrl_DB の初期設定
			m_currentStage	= DbStage.DBS_INITIALIZE;

			//実行オブジェクトを取得する。
			m_IComponent = m_DbComp;

			//初期化が終わっていないので、編集できるステータスメッセージ部のみ処理を行う。
			SetStatus("" , "" , -1);
		}

		#endregion 公開メソッド

		#region private fields

		/// <summary>
		/// ステージの状態レベルの定義です。
		/// </summary>
		private enum DbStage
		{
			DBS_IDLE						,
			DBS_INITIALIZE                  ,
			DBS_SET_MOVIEPLAYLISTS			,
			DBS_SET_AUIPATH					,
			DBS_SET_OUTPUTPATH				,
			DBS_ANALYZE_XMLFILE		        ,
			DBS_GET_PROGRESS				,
			DBS_CLEAN						,
			DBS_TERMINATION					,
			DBS_ERROR							
		}
    
		/// <summary>
		/// 現在の状態レベルを保持するフィールドです。
		/// </summary>
		private DbStage		m_currentStage;

		/// <summary>
		/// DBComp のオブジェクトを保持するフィールドです。
		/// </summary>
		private CDBComp m_DbComp;
		#endregion private fields

		#region private functions

		/// <summary>
		/// プロジェクトファイルをアンロードします。
		/// </summary>
		/// <returns>成功がどうか</returns>
		[return: MarshalAs( UnmanagedType.U1 )]
		private bool Clean()
		{
			// The current file is cleared before unloading, so it stays empty even when the
			// component's Clean fails and false is returned.
			m_currentFile = "";
			if( ! m_DbComp.Clean() )
				return false;

			SetStatus("" , "" ,0);
			return true;
		}

		/// <summary>
		/// ステータスの情報を編集します。
		/// </summary>
		/// <param name="msgStr">ステータスの状態部分にいれる文字列</param>
		/// <param name="fileName">ファイル名部に入れる文字列</param>
		/// <param name="perc">進捗率</param>
		protected override void SetStatus( string msgStr , string fileName , float perc )
		{
			StatusInfo si = new StatusInfo();

			si = GetDetailMsg( MuxStatusCode.MUX_M_COMPONENT_DB , msgStr , perc , fileName );

			m_statusMsg.StatusNum		= si.StatusNum;
			m_statusMsg.pMsgStr		= si.ResultTemplate1;
			m_statusMsg.pMsgStr2	= si.ResultTemplate2;
			m_statusMsg.pFileName	= si.FileName;
			m_statusMsg.Perc			= si.Percentage;
		}
		#endregion
	}//class CCtrl_DBComp
}
