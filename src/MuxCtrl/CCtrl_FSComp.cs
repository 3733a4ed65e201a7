/*
 * Drives file-system processing as a step-by-step state machine over CFSComp: each CallNextFunc
 * call does one step and stores the next stage in m_currentStage. After initialization and
 * SetFSParameter, the two constructor flags choose the path. DB allocation runs, and is polled,
 * only when m_DB_Alloc_process_flag is set. Image creation runs, and is polled, only when
 * m_FS_process_flag is set. With both flags clear the machine goes straight from parameter setting
 * to termination, where a final call reports completion at 100 and returns COMP_STS_COMPLETE.
 */
using System;
using System.Runtime.InteropServices;

using MuxBase;
using MuxCommon;
using MuxParamReader;
using FsTypes;
using FSComp;

namespace MuxCtrl
{
	/// <summary>
	/// CCtrl_FSComp FS コンポーネント制御クラス
	/// </summary>
	internal class CCtrl_FSComp : CCtrl_CompBase {

		/// <summary>
		/// FS 処理ステージ
		/// </summary>
		private enum FsStage {	FSS_ERROR =           8,
								 FSS_TERMINATION =     7, 
								 FSS_GET_PROGRESS2 =   6,
								 FSS_CREATE_IMAGE	=   5,
								 FSS_GET_PROGRESS1 =   4, 
								 FSS_START_ALLOCATION= 3, 
								 FSS_SET_PARAM =       2, 
								 FSS_INITIALIZE =      1,
								 FSS_IDLE =            0 };
		
		/// <summary>
		/// 現在のステージ
		/// </summary>
		private FsStage m_currentStage;

		/// <summary>
		/// FS コンポーネント
		/// </summary>
		private CFSComp	m_FsComp;

		/// <summary>
		/// FS 作成用パラメータ
		/// </summary>
		FSParameter		fs_params;
		
		/// <summary>
		/// DB アロケーション実行フラグ
		/// </summary>
		bool			m_DB_Alloc_process_flag;

		/// <summary>
		/// FS 作成実行フラグ
		/// </summary>
		bool			m_FS_process_flag;

		/// <summary>
		/// DB_Allocate の開始
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool StartAllocation(){
			
			// The status is published before DB_Allocation runs, at 0 percent and with an empty
			// file name.
			m_currentFile = "";
			StatusInfo ResultStatus = GetDetailMsg(
				MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION,
				"DBAllocation", 0, m_currentFile);
			SetStatus( ResultStatus);

			if(!m_FsComp.DB_Allocation()) {
				return false;
			}

			return true;
		}
		// ステータスメッセージのセット
		protected override void SetStatus(	String msgStr, String fileName, float perc
			)
		{
			StatusInfo			ResultStatus ;
			// This overload always reports under the MUXSTCD_FSC_DB_ALLOCATION code, and
			// StartAllocation and CreateImage build their status with the same code.
			ResultStatus = GetDetailMsg(MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION, msgStr, perc, fileName);
			m_statusMsg.StatusNum      = ResultStatus.StatusNum;
			m_statusMsg.pMsgStr       = ResultStatus.ResultTemplate1;
			m_statusMsg.pMsgStr2      = ResultStatus.ResultTemplate2;
			m_statusMsg.pFileName     = ResultStatus.FileName;
			m_statusMsg.Perc          = ResultStatus.Percentage;
			return;
		}

		internal CCtrl_FSComp(FSParameter fsParam, bool dbAllocate, bool fsProcess, WarningDelegate pWD) : base(pWD)
		{
			fs_params = fsParam;
			m_DB_Alloc_process_flag = dbAllocate;
			m_FS_process_flag = fsProcess;

			m_FsComp = new CFSComp(
				new ErrorDelegate(this.CompBaseErrDelegate),
				new WarningDelegate(this.CompBaseWngDelegate));
			m_IComponent = m_FsComp;

			// The first CallNextFunc call initializes the component.
			m_currentStage = FsStage.FSS_INITIALIZE;
		}

		/// <summary>
		/// イメージファイルの作成を開始する
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool CreateImage(){

			m_currentFile = "";
			StatusInfo ResultStatus = GetDetailMsg(
				MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION,
				"CreateImage", 0, m_currentFile);
			SetStatus( ResultStatus);

			if(!m_FsComp.CreateImage()) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// FS ステージを 1 段進める
		/// </summary>
		public override CompStatus CallNextFunc()
		{
			CompStatus sts = CheckCompSts();
			if (sts != CompStatus.COMP_STS_NORMAL) {
				return sts;
			}

			// A failing step sets CompSts to error, yet the stage still advances; CheckCompSts at
			// the end decides what is returned.
			switch (m_currentStage) {
			case FsStage.FSS_INITIALIZE:
				if (!Initialize()) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				m_currentStage = FsStage.FSS_SET_PARAM;
				break;
			case FsStage.FSS_SET_PARAM:
				if (!m_FsComp.SetFSParameter(fs_params)) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				// Without allocation, NextImage picks image creation or termination at once.
				// Example: dbAllocate false and fsProcess false go from SET_PARAM directly to
				// TERMINATION.
				if (m_DB_Alloc_process_flag) {
					m_currentStage = FsStage.FSS_START_ALLOCATION;
				} else {
					NextImage();
				}
				break;
			case FsStage.FSS_START_ALLOCATION:
				if (!StartAllocation()) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				m_currentStage = FsStage.FSS_GET_PROGRESS1;
				break;
			case FsStage.FSS_GET_PROGRESS1:
				// Polls GetProgress on each call; only when it returns true does NextImage choose
				// the following stage.
				if (GetProgress()) {
					NextImage();
				}
				break;
			case FsStage.FSS_CREATE_IMAGE:
				if (!CreateImage()) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				m_currentStage = FsStage.FSS_GET_PROGRESS2;
				break;
			case FsStage.FSS_GET_PROGRESS2:
				// Stays here, polling on each call, until image creation reports that it has
				// finished.
				if (GetProgress()) {
					m_currentStage = FsStage.FSS_TERMINATION;
				}
				break;
			case FsStage.FSS_TERMINATION:
				// Returns COMP_STS_COMPLETE directly, without consulting CheckCompSts.
				Complete();
				return CompStatus.COMP_STS_COMPLETE;
			}

			return CheckCompSts();
		}

		/// <summary>
		/// FS_process ならイメージ作成へ、でなければ終了へ
		/// </summary>
		private void NextImage() {
			if (m_FS_process_flag) {
				m_currentStage = FsStage.FSS_CREATE_IMAGE;
			} else {
				m_currentStage = FsStage.FSS_TERMINATION;
			}
		}

		/// <summary>
		/// FS ステージ終了のステータス
		/// </summary>
		protected override bool Complete()
		{
			StatusInfo ResultStatus = GetDetailMsg(MuxStatusCode.MUXSTCD_FSC_END, "Complete", 100, "");
			SetStatus(ResultStatus);
			return true;
		}
	}
}
