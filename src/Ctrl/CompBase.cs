/*
 * Provides the shared engine for the control classes. A subclass stores its component in
 * m_IComponent and implements SetStatus, Complete and CallNextFunc, while this base forwards
 * Initialize, Cancel, Pause, Resume and Termination to that component and polls it through
 * GetProgress. Status text lives in m_statusMsg, which callers copy out with GetStatus. CompSts is
 * read and written under a monitor on this object and stays fixed once it reaches COMP_STS_ERROR,
 * so a later cancel or completion cannot overwrite an error reported by the component's callback.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using System.Xml.Schema;
using MuxFile;
using MuxTool;
using MuxSetting;
using MuxParamReader;
using MuxCommon;
using MuxFileConst;
using RemoteTS;

/// <summary>
/// 名前空間「Ctrl」は、mux.net をサポートします。
/// </summary>
namespace Ctrl
{
	/// <summary>
	/// mux.net の各コンポーネント基礎クラス
	/// </summary>
	internal abstract partial class CCtrl_CompBase : MuxWNotice, IMUXCtrl 
	{
		#region 抽象メソッド

		/// <summary>
		/// 完了処理を行います。
		/// </summary>
		/// <returns>true:正常処理</returns>
		protected abstract bool Complete();

		/// <summary>
		/// ステータスメッセージを設定します。
		/// </summary>
		/// <param name="msgStr">ステータスの状態部分にいれる文字列</param>
		/// <param name="fileName">ファイル名部に入れる文字列</param>
		/// <param name="perc">進捗率</param> 
		protected abstract void SetStatus(string msgStr , string fileName , float perc);

		#endregion

		#region 公開メソッド

		/// <summary>次の処理を決定し、次の処理を実行します。</summary>
		/// <returns>現在の状態</returns>
		public abstract override CompStatus  CallNextFunc();

		/// <summary>
		/// 現在の状態を取得します。
		/// </summary>
		public override void GetStatus(ref StatusMsg pSts)
		{
			pSts.MsgType	= m_statusMsg.MsgType;
			pSts.StatusNum	= m_statusMsg.StatusNum;
			pSts.pMsgStr	= m_statusMsg.pMsgStr;
			pSts.pMsgStr2	= m_statusMsg.pMsgStr2;
			pSts.pFileName	= m_statusMsg.pFileName;
			pSts.Perc		= m_statusMsg.Perc;
		}

		/// <summary>
		/// 実行中の各オブジェクトの進捗状況を取得し、C#ステータス情報を更新します。
		/// </summary>
		/// <returns>true:コンポーネントの終了</returns>
		protected bool GetProgress()
		{
			ProgressRetCode eProRetCode;
			StatusInfo muxSts = new StatusInfo();
			
			//mux.dllのステータスを更新する。
			eProRetCode = m_IComponent.GetProgress(out muxSts);
			
			// On an error result the status message is left unchanged and false is returned, so
			// the caller sees the run as not finished and must check CompSts to notice the error.
			if (eProRetCode == ProgressRetCode.RET_CODE_ERROR)
			{
				CompSts = CompStatus.COMP_STS_ERROR;
				return false;
			}
			// On completion the final status is stored and true is returned at once, without the
			// pause.
			if (eProRetCode == ProgressRetCode.RET_CODE_COMPLETE)
			{
				SetStatus(muxSts);
				return true;
			}
			
			// For a component that is still running, Module.Sleep is called with 500 before the
			// status is refreshed, which spaces out repeated polls.
			Module.Sleep(500);
			SetStatus(muxSts);
			return false;
		}
		#region event
		/// <summary>コンポーネントのエラー時に実行するイベントハンドラです。</summary>
		public void CompBaseErrDelegate(StatusInfo errorInfo)
		{
			// Every later error overwrites errorStatus, but the state itself was already fixed at
			// error by the first one.
			errorStatus				= errorInfo;
			CompSts					= CompStatus.COMP_STS_ERROR;
		}

		/// <summary>コンポーネントの警告時に実行するイベントハンドラです。</summary>
		public int CompBaseWngDelegate( StatusInfo errorInfo )
		{
			StatusInfo _errorInfo = errorInfo;
			// Returns the handler's integer result unchanged to the component that raised the
			// warning, so m_PTWD must be set before any warning arrives.
			return m_PTWD(_errorInfo);
		}
		#endregion event
		#region Func
		/// <summary>
		/// 実行中ステージの中断を行います。
		/// </summary>
		/// <returns>成功がどうか</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Cancel()
		{
			SetStatus("Cancel" , "" , 0.0f);

			// An earlier error state is kept, so a cancel after a failure still reports the
			// failure.
			if (CompSts != CompStatus.COMP_STS_ERROR)
			{
				CompSts = CompStatus.COMP_STS_CANCEL;
			}
			return m_IComponent.Cancel() ? true : false;
		}

		/// <summary>
		/// 実行中ステージの休止を行います。
		/// </summary>
		/// <returns>成功がどうか</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Pause()
		{
			SetStatus("Pause" , "" , 0.0f);

			return m_IComponent.Pause() ? true : false;
		}

		/// <summary>
		/// 実行中ステージの再開を行います。
		/// </summary>
		/// <returns>成功がどうか</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Resume()
		{
			SetStatus("Resume" , "" , 0.0f);

			return m_IComponent.Resume() ? true : false;
		}

		/// <summary>
		/// 実行中ステージの終了を行います。
		/// </summary>
		/// <param name="millisecondsTimeout">ミリ秒単位での待機時間</param>
		/// <returns>成功がどうか</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool Termination(int millisecondsTimeout)
		{
			if ( m_IComponent.Termination(millisecondsTimeout) )
			{
				// Only a successful termination marks the component complete, and even that is
				// ignored when an error was recorded.
				CompSts = CompStatus.COMP_STS_COMPLETE;
				return true;
			}
			return false; 
		}

		/// <summary>
		/// 各オブジェクトの初期化を行います。
		/// </summary>
		/// <returns>初期化実行しているのかどうか</returns> 
		[return: MarshalAs(UnmanagedType.U1)]
		protected bool Initialize()
		{
			SetStatus("Initilize" , "" , 0.0f);

			return m_IComponent.Initialize() ? true : false;
		}

		/// <summary>
		/// カレントファイルを設定します。
		/// </summary>
		protected string m_currentFile
		{ 
			get {return m_CurrentFile; }
			// Forward slashes become backslashes, so a/b.xml is stored as a\b.xml; the value must
			// not be null, because Replace is called on it.
			set {m_CurrentFile = value.Replace("/" , @"\");}
		}

		#endregion Func

		#endregion

		#region private

		/// <summary>
		/// ステータスメッセージを更新します。
		/// </summary>
		/// <param name="si">ステータスの詳細情報</param> 
		protected virtual void SetStatus(StatusInfo si)
		{
			// Unlike the subclasses' string-based SetStatus, this overload also sets MsgType to a
			// status message.
			m_statusMsg.MsgType		= MessageType.MSGTYPE_STATUS;
			m_statusMsg.StatusNum	= si.StatusNum;
			m_statusMsg.pMsgStr		= si.ResultTemplate1;
			m_statusMsg.pMsgStr2	= si.ResultTemplate2;
			m_statusMsg.pFileName	= si.FileName;
			m_statusMsg.Perc		= si.Percentage;
		}

		/// <summary>
		/// コンポーネントの状態を取得・設定します。
		/// </summary>
		protected CompStatus CompSts
		{
			get
			{
				Monitor.Enter( this );
				try
				{
					return _m_CompSts;
				}
				finally
				{
					Monitor.Exit( this );
				}
			}
			set
			{
				Monitor.Enter( this );
				try
				{
					//Errorのときはそれ以降の変更を認めない
					if( _m_CompSts != CompStatus.COMP_STS_ERROR )
					{
						_m_CompSts = value;
					}
				}
				finally
				{
					Monitor.Exit( this );
				}
			}
		}

		/// <summary>HardDiskの警告デリゲートのオブジェクトを取得・設定します。</summary>
		protected WarningDelegate m_PTWD;

		/// <summary>エラー情報を保持するエラー処理用の構造体です。</summary>
		protected MuxCommon.StatusInfo errorStatus;

		/// <summary>ParamReaderのオブジェクトを取得・設定を行うプライベートフィールド。</summary>
		protected MuxParamReader.CParamReader m_pParamReader;

		/// <summary>ステータスメッセージ構造体のインスタンス</summary> 
		protected StatusMsg m_statusMsg = new StatusMsg();

		/// <summary>各コンポーネントの状態情報</summary>
		private CompStatus _m_CompSts = CompStatus.COMP_STS_UNINITIALIZE;

		/// <summary>実行中コンポーネントのオブジェクトを取得・設定します。</summary>
		protected IMuxComp m_IComponent;

		/// <summary>実行中ファイル名を保持するプライベートフィールド。</summary>
		private string m_CurrentFile = "";
		#endregion private
	} //class CCtrl_CompBase
}
