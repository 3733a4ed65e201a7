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
	/// CCtrl_FSComp ¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿̈¯·¿̈¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿̈¯·¿¯·¿¯·¿¯·
	/// </summary>
	internal class CCtrl_FSComp : CCtrl_CompBase {

		/// <summary>
		/// ¿¯·¿f¿¯·¿¯·¿h¿¯·¿¯·¿¯·¿ú\¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·ú\¿¯·¿¯·¿¯·¿¯·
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
		/// ¿¯·¿¯·¿}¿¯·¿¯·¿f¿¯·¿f¿[¿¯·¿X¿¯·¿e¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿X¿¯·¿e¿¯·¿[¿¯·¿¯·¿¯·¿X
		/// </summary>
		private FsStage m_currentStage;

		/// <summary>
		/// ¿¯·¿FS ¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿K¿¯·¿¯·¿¯·¿_
		/// </summary>
		private CFSComp	m_FsComp;

		/// <summary>
		/// ¿¯·¿¯·¿FS ¿¯·¿¯·¿¯·¿N¿¯·¿¯·¿¯·¿¯·¿v¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿[¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		FSParameter		fs_params;
		
		/// <summary>
		/// ¿¯·¿¯·¿DB ¿¯·¿¯·¿¯·¿Â‰¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		bool			m_DB_Alloc_process_flag;

		/// <summary>
		/// ¿¯·¿¯·¿FS ¿¯·¿¯·¿¯·¿Â‰¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		bool			m_FS_process_flag;

		/// <summary>
		/// ¿¯·¿DB_Allocate ¿¯·¿¯·¿¯·¿{¿¯·¿¯·¿s¿¯·¿¯·¿¯·¿¯·ML¿¯·¿¯·¿¯·¿¯·¿X¿¯·¿X¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿_
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool StartAllocation(){
			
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
		// ¿¯·¿¯·¿¯·¿f¿¯·¿f¿[¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿y¿¯·¿_¿[¿¯·¿é¯·¿¯·¿Z¿¯·¿b¿¯·¿g¿¯·¿¯·¿¯·¿X¿¯·¿A¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿R¿¯·¿[¿¯·¿¯·¿¯·¿K
		protected override void SetStatus(	String msgStr, String fileName, float perc
			)
		{
			StatusInfo			ResultStatus ;
			ResultStatus = new StatusInfo();	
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
			throw new NotImplementedException();
		}

		public override CompStatus CallNextFunc()
		{
			throw new NotImplementedException();
		}

		protected override bool Complete()
		{
			throw new NotImplementedException();
		}
	}
}
