/*
 * Drives DB file creation as a step-by-step state machine: each CallNextFunc call does one step on
 * the CDBComp component and stores the stage to resume from in m_currentStage. After
 * initialization it sets the AUI, output and play-list values. It then walks nextExecDB from
 * idxIndexTable up to idxEnd. For each index it finds the matching DB_CreateParameter, starts XML
 * analysis, polls progress until it ends, cleans the component and moves on. Indices with no
 * parameter entry are skipped, and once idxEnd is reached a final call reports completion.
 */
using System ;
using System.Runtime.InteropServices;

using MuxBase;
using MuxCommon;
using MuxParamReader;

using DBComp;

namespace MuxCtrl
{
	internal sealed class CCtrl_DBComp : CCtrl_CompBase {
		
		private enum DbStage {
			DBS_ERROR =           7,
			DBS_TERMINATION =     6, // DB 終了処理
			DBS_CLEAN =           5, // DB クリーン処理
			DBS_GET_PROGRESS =    4, // 進捗状況の取得
			DBS_SET_ANALYZE_PARAM = 3, // Analyze パラメータセット
			DBS_SET_PARAM =       2, // パラメータセット
			DBS_INITIALIZE =      1, // 初期化
			DBS_IDLE =            0
		};
		
		
		private DbStage m_currentStage;
		
		// DB コンポーネント
		private CDBComp		m_DbComp = null;
		
		// DB 作成用パラメータ
		private DBParameter			db_params;
		private int 				db_params_index;
		/// <summary>
		/// Runs from idxIndexTable toward idxEnd; its offset from idxIndexTable is cast to
		/// DBFileType to choose the parameter entry for the current file.
		/// </summary>
		private DBFileIndex	nextExecDB;

		

		// コンストラクタ
		internal CCtrl_DBComp(DBParameter dbParam, WarningDelegate pWD) : base(pWD) {
			m_DbComp = new CDBComp(
				new ErrorDelegate(this.CompBaseErrDelegate), 
				new WarningDelegate(this.CompBaseWngDelegate));
			
			db_params_index = 0;
			db_params = dbParam;
			
			// The first CallNextFunc call initializes the component.
			m_currentStage = DbStage.DBS_INITIALIZE;
			m_IComponent = m_DbComp;

			// Publishes an initial status with a percentage of -1 before any stage has run.
			SetStatus("", "", -1);
			return; 
		}

		// AUI パスのセット
		[return : MarshalAs(UnmanagedType.U1)]
		private bool SetAuiPath()
		{
			if (!m_DbComp.SetAuiPath(db_params.auiPath)) {
				return false;
			}
			
			return true;
		}
		// DBComp のクリーン処理
		[return : MarshalAs(UnmanagedType.U1)]
		private bool Clean() {
			m_currentFile = "";
			if(! m_DbComp.Clean()) {
				return false;
			}
			SetStatus("", "", 0);
			return true;
		}
		// ステータスメッセージのセット
		protected sealed override void SetStatus(
			String msgStr, 
			String fileName, 
			float	perc
			)
		{
			StatusInfo	ResultStatus ;
			
			ResultStatus = GetDetailMsg(MuxStatusCode.MUXSTCD_DBC_START, msgStr, perc, fileName);
			m_statusMsg.StatusNum      = ResultStatus.StatusNum;
			m_statusMsg.pMsgStr       = ResultStatus.ResultTemplate1;
			m_statusMsg.pMsgStr2      = ResultStatus.ResultTemplate2;
			m_statusMsg.pFileName     = ResultStatus.FileName;
			m_statusMsg.Perc          = ResultStatus.Percentage;
			return;
		}

		// DB ステージを 1 段進める
		public override CompStatus CallNextFunc()
		{
			CompStatus sts = CheckCompSts();
			if (sts != CompStatus.COMP_STS_NORMAL) {
				return sts;
			}
			
			// A failing step sets CompSts to error, but the stage still advances; the value
			// returned is CheckCompSts() taken after the step.
			switch (m_currentStage) {
			case DbStage.DBS_INITIALIZE:
				if (!Initialize()) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				m_currentStage = DbStage.DBS_SET_PARAM;
				break;
			case DbStage.DBS_SET_PARAM:
				if (!SetAuiPath() ||
					!m_DbComp.SetOutputPath(db_params.outputPath) ||
					!m_DbComp.SetMoviePlayLists(db_params.mplsList)) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				// Reset here so the file loop always starts at the index table.
				nextExecDB = DBFileIndex.idxIndexTable;
				m_currentStage = DbStage.DBS_SET_ANALYZE_PARAM;
				break;
			case DbStage.DBS_SET_ANALYZE_PARAM:
				// nextExecDB の種別の DB_CreateParameter を探す
				for (db_params_index = 0; db_params_index < db_params.@params.Length; db_params_index++) {
					if (db_params.@params[db_params_index].eFileType == (DBFileType)(nextExecDB - DBFileIndex.idxIndexTable)) {
						break;
					}
				}
				// No entry for this file type, as with the empty params array CreateDBParameter
				// builds when Execute_process is false: skip straight to the next index, with no
				// analysis and no clean.
				if (db_params_index == db_params.@params.Length) {
					NextDB();
					break;
				}
				m_currentFile = db_params.@params[db_params_index].xmlFileName;
				SetStatus("Analyze", m_currentFile, 0);
				if (!m_DbComp.AnalyzeXmlFile(
					db_params.@params[db_params_index].xmlFileName,
					db_params.@params[db_params_index].eFileType)) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				m_currentStage = DbStage.DBS_GET_PROGRESS;
				break;
			case DbStage.DBS_GET_PROGRESS:
				// Stays in this stage, calling GetProgress on every call, until it returns true.
				if (GetProgress()) {
					m_currentStage = DbStage.DBS_CLEAN;
				}
				break;
			case DbStage.DBS_CLEAN:
				if (!Clean()) {
					CompSts = CompStatus.COMP_STS_ERROR;
				}
				// Moves to the next file even when Clean failed; the error reaches the caller
				// through CheckCompSts below.
				NextDB();
				break;
			case DbStage.DBS_TERMINATION:
				Complete();
				return CompStatus.COMP_STS_COMPLETE;
			}
			
			return CheckCompSts();
		}

		// 次の DB ファイルへ。全部済めば終了
		private void NextDB() {
			// Relies on the DBFileIndex values being consecutive from idxIndexTable up to idxEnd.
			nextExecDB++;
			if (nextExecDB == DBFileIndex.idxEnd) {
				m_currentStage = DbStage.DBS_TERMINATION;
			} else {
				m_currentStage = DbStage.DBS_SET_ANALYZE_PARAM;
			}
		}

		// DB ステージ終了のステータス
		protected override bool Complete()
		{
			StatusInfo ResultStatus = GetDetailMsg(MuxStatusCode.MUXSTCD_DBC_END, "Complete", 100, "");
			SetStatus(ResultStatus);
			return true;
		}
	}
}
