using System;
using System.Collections ;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using MuxBase;

using MuxCommon;

namespace MuxParamReader
{
	/// <summary>
	/// XML¿¯·¿¯·¿¯·¿¯·¿C¿¯·¿X¿_¿¯·¿y¿_¿[¿¯·¿_
	/// </summary>
	internal partial class CParamReader : MuxWNotice {
		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿K¿¯·¿v¿_¿e¿X¿_¿¯·¿¯·¿f¿[¿¯·¿_¿¯·¿_
		/// </summary>
		private ProjectDefinitionData project_definition;
		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿C¿¯·¿_¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿b¿_
		/// </summary>
		private CLPI[]	m_CLPI;
		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿¯·¿_¿¯·¿C¿¯·¿_¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿X¿_¿[¿¯·¿b¿¯·¿_
		/// </summary>
		private MPLSInfo[]		mpls;

		/// <summary>
		/// ¿¯·¿¯·¿¯·¿¯·¿X¿_¿_¿¯·¿w¿_¿¯·¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿X¿_¿[¿¯·¿b¿¯·¿_
		/// </summary>
		private DbInformation_SeenFromClip[] clip;

		private	FSParameter fsParam;

		/// <summary>
		/// ¿¯·¿[¿¯·¿¯·¿¯·¿y¿¯·¿_¿[¿¯·¿W¿¯·¿h¿¯·¿_
		/// </summary>
		private UInt32[]	m_pRecordingRate;
		private UInt32[]	m_pRecordingRateBD9;
		
		public CParamReader(WarningDelegate pWD)
		: base(pWD)
		{
			m_pRecordingRate = new UInt32[9];
			m_pRecordingRate[ 0 ] = 6000000;
			m_pRecordingRate[ 1 ] = 6000000;
			m_pRecordingRate[ 2 ] = 1875000;
			m_pRecordingRate[ 3 ] = 250000;    
			m_pRecordingRate[ 4 ] = 6000000;
			m_pRecordingRate[ 5 ] = 6000000;
			m_pRecordingRate[ 6 ] = 6000000;
			m_pRecordingRate[ 7 ] = 6000000;
			m_pRecordingRate[ 8 ] = 6000000;

			m_pRecordingRateBD9 = new UInt32[9];
			m_pRecordingRateBD9[ 0 ] = 3500000;
			m_pRecordingRateBD9[ 1 ] = 3500000;
			m_pRecordingRateBD9[ 2 ] = 1875000;
			m_pRecordingRateBD9[ 3 ] = 250000;
			m_pRecordingRateBD9[ 4 ] = 3500000;
			m_pRecordingRateBD9[ 5 ] = 3500000;
			m_pRecordingRateBD9[ 6 ] = 3500000;
			m_pRecordingRateBD9[ 7 ] = 3500000;
			m_pRecordingRateBD9[ 8 ] = 3500000;
			return;
		}
		
				
		/// <summary>
		/// ¿¯·ML¿¯·¿¯·¿f¿[¿¯·¿{¿_¿¯·¿p¿¯·¿¯·¿¯·¿¯·¿_¿[¿¯·¿µ¿¯·¿¯·¿b¿¯·¿_
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool CanExecuteTS() {
			M2TSList m2tsList = null;

			m2tsList = project_definition.transaction.tsProcess.m2tsList;
			if( m2tsList == null ||
				(  (!m2tsList.bAllM2TS) && (m2tsList.CLIP_id.Length == 0))) {
				return false;
			}
			return true;
		}

		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿C¿¯·¿_¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿¯·¿¯·¿¯·¿C¿¯·¿_¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿X¿_¿[¿¯·¿b¿¯·¿_¿¯·¿¯·¿¯·¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		public CLPI StrToCLPI(String FileName){
			for (int i = 0; i < m_CLPI.Length; i++) {
				if(String.Equals(FileName, m_CLPI[i].fileName)){
					return m_CLPI[i];
				}
			}	
			return null;
		}
		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿X¿¯·¿X¿_¿_¿¯·¿w¿_¿¯·¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿¯·¿¯·¿¯·¿X¿¯·¿X¿_¿_¿¯·¿w¿_¿¯·¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿h¿¯·¿X¿_¿[¿¯·¿b¿¯·¿_¿¯·¿¯·¿¯·¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		public DbInformation_SeenFromClip StrToSeenFromClip(string FileName)
		{
			for (int i = 0; i < clip.Length; i++)
			{
				if(String.Equals(FileName, clip[i].ClipFileName))
				{
					return clip[i];
				}
			}
			return null;
		}

		/// <summary>
		/// ¿¯·¿¯·¿¯·¿f¿[¿¯·¿¯·¿¯·¿h¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿X¿_¿¯·¿Z¿¯·¿h¿¯·¿¯·¿¯·¿¯·¿h¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		public DBParameter CreateDBParameter()
		{
			bool execFlag = true;

			DBParameter				db_param = null;
			DB_CreateParameter		db_cp = null;
			ArrayList				arrayList = null;
			DB_Allocate_Process		dbAllocate = null;
			
			db_param = new DBParameter();
			arrayList = new ArrayList();
			dbAllocate = project_definition.transaction.db_Allocate_Process;

			if( dbAllocate.Execute_process == execFlag){
				//Index Table
				db_cp = new DB_CreateParameter();			
				db_cp.xmlFileName = project_definition.xmlList.IndexTableFile;
				db_cp.id = null;
				db_cp.eFileType = DBFileType.typeIndexTable;
				arrayList.Add( db_cp );
			
				//Movie Object
				db_cp = new DB_CreateParameter();           
				db_cp.xmlFileName = project_definition.xmlList.MovieObjectFile;
				db_cp.id = null;
				db_cp.eFileType = DBFileType.typeMovieObject;
				arrayList.Add( db_cp );
			
				//Movie Play List
				db_cp = new DB_CreateParameter();
				db_cp.eFileType = DBFileType.typeMoviePlayList;
				db_cp.xmlFileName = project_definition.xmlList.MoviePlayListFile;
				db_cp.id = null;
				arrayList.Add( db_cp );			
			
				//Clip Information
				db_cp = new DB_CreateParameter();			
				db_cp.eFileType = DBFileType.typeCLIPDescriptor;
				db_cp.xmlFileName = project_definition.xmlList.CLIPDescriptorFile;
				db_cp.id = null;
				arrayList.Add( db_cp );
			
			}
			db_param.auiPath = dbAllocate.DB_Intermediatefile_dir;
			db_param.outputPath = dbAllocate.DB_output_dir;
			db_param.@params = (DB_CreateParameter[])
				arrayList.ToArray(typeof( DB_CreateParameter ));
			db_param.mplsList = mpls;
			db_param.Clip = clip;
			
			return	db_param;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool	GetDBAllocateProcessFlag() {
			DB_Allocate_Process		dbAllocate = null;
			dbAllocate = project_definition.transaction.db_Allocate_Process;
			return dbAllocate.Execute_process;
		}
		public FSParameter CreateFSParameter() {
			FSParameter fs_param = null;
			fs_param = new FSParameter();
			fs_param.FsXmlPath = project_definition.xmlList.FSDescriptorFile;			
			fs_param.Type = project_definition.information_block.driveType;
			fs_param.clip = clip;
			fs_param.Execute_Allocate = project_definition.transaction.db_Allocate_Process.Execute_Allocate;
			
			if( fs_param.DBParam == null ){
				fs_param.DBParam = new FS_DBParam();
			}
			fs_param.DBParam.IndexTableFile = project_definition.xmlList.IndexTableFile;
			fs_param.DBParam.MovieObjectFile = project_definition.xmlList.MovieObjectFile;
			fs_param.DBParam.MoviePlayListFile = project_definition.xmlList.MoviePlayListFile;
			fs_param.DBParam.CLIPDescriptorFile = project_definition.xmlList.CLIPDescriptorFile;
			fs_param.DBParam.DB_output_dir = project_definition.transaction.db_Allocate_Process.DB_output_dir;
			fs_param.DBParam.mpls = mpls;
			
			return	fs_param;
		}
		[return: MarshalAs(UnmanagedType.U1)]
		public bool	GetFSProcessFlag() {
			bool fs_process=false;
			fs_process = project_definition.transaction.fsProcess;
			return	fs_process;
		}

		/// <summary>
		///  ¿¯·¿¯·¿¯·¿X¿¯·¿L¿_¿¯·¿b¿¯·¿v¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿_¿¯·¿¯·¿¯·¿¯·¿R¿¯·¿[¿¯·¿h¿¯·¿R¿¯·¿l¿¯·¿N¿¯·¿g¿¯·¿_¿¯·¿[¿¯·¿h¿¯·¿¯·¿¯·¿¯·¿A¿¯·¿¯·¿¯·¿¯·¿_
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool CheckConnectionCondition(Int32 * i) {
			if( clip != null ){
				for(int index = 0; index < clip.Length; index ++){
					if( clip[ index ].application_type == MuxAppType.MUXAPP_MAIN_INTERLEAVE ){
						if( clip[ index ].CCInfo != null ){
							if( clip[ index ].CCInfo.CC6 != null ){
								if( (clip[ index ].CCInfo.CC6.PrevClip != null 
									|| clip[ index ].CCInfo.CC6.NextClip !=null )){
									*i = index;
									return false;
								}
							}
						}
					}
				}
			}
			return true;
		}
		
		/// <summary>
		/// ¿¯·¿¯·¿¯·¿N¿¯·¿u¿¯·¿¯·¿¯·¿ú¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsClipFileNameComp(CreateGroup pGroupA, CreateGroup pGroupB)
		{
			int indexA, indexB;
			string ClipnameA = null;
			string Clipnameb = null;

			for (indexA = 0; indexA < pGroupA.pClipFileName.Count; indexA++)
			{
				ClipnameA = pGroupA.pClipFileName[indexA] as string;
				for (indexB = 0; indexB < pGroupB.pClipFileName.Count; indexB++)
				{
					Clipnameb = pGroupB.pClipFileName[indexB] as string;
					if(String.Equals(ClipnameA,Clipnameb))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// ¿¯·¿¯·¿¯·¿N¿¯·¿u¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·¿¯·
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool MergeClipFile(CreateGroup pGroupA, CreateGroup pGroupB)
		{
			CreateGroup BaseGroup = null;
			CreateGroup OtherGroup = null;
			ArrayList temp = null;
			int index;
			int index2;
			string string2;
			
			if (pGroupA.FirstInTime < pGroupB.FirstInTime)
			{
				BaseGroup = pGroupA;
				OtherGroup = pGroupB;
			}
			else
			{
				BaseGroup = pGroupB;
				OtherGroup = pGroupA;
			}

			temp = new ArrayList();
			
			for (index = 0; index < BaseGroup.pClipFileName.Count; index++)
			{
				temp.Add(BaseGroup.pClipFileName[index] as string);
			}

			
			for (index = 0; index < OtherGroup.pClipFileName.Count; index++)
			{
				bool overlap = false;

				string2 = OtherGroup.pClipFileName[index] as string;

				for (index2 = 0; index2 < BaseGroup.pClipFileName.Count; index2++)
				{
					string string1;
					string1 = BaseGroup.pClipFileName[index2] as string;

					if(String.Equals(string1,string2))
  					{
						overlap = true;
					}
				}
				
				if (overlap == false)
				{
					temp.Add(string2);
				}
			}
			
			pGroupA.pClipFileName = temp;
			pGroupA.SeamlessConnection = MergeMuxConnectionMode(pGroupA.SeamlessConnection, pGroupB.SeamlessConnection);
			pGroupA.AngleMode = MergeAngleMode(pGroupA.AngleMode, pGroupB.AngleMode);
			
			return true;
		}
	
		public MuxDriveType GetDriveTypeA() { throw new NotImplementedException(); }
		public void GetCount_Sequence(string clipFileName, ref uint count) { throw new NotImplementedException(); }
		public void GetCount_ES(string clipFileName, int seqIndex, ref uint count) { throw new NotImplementedException(); }
		private MuxConnectionMode MergeMuxConnectionMode(MuxConnectionMode modeA, MuxConnectionMode modeB) { throw new NotImplementedException(); }
		private TS_Wapper.TSWRAP_AngleMode MergeAngleMode(TS_Wapper.TSWRAP_AngleMode modeA, TS_Wapper.TSWRAP_AngleMode modeB) { throw new NotImplementedException(); }
	}
}
