/*
 * Loads the project XML and the CLIP descriptor and play-list XML it names, derives per-clip
 * relations and TS create groups, and builds the parameter objects for the DB and FS stages.
 * LoadXml must run first. It fills project_definition, m_CLPI and mpls in that order and builds
 * clip[] from them. It rejects interleaved main clips that carry connection-condition-6 links,
 * then builds m_CreateGroup. The other public methods only read this state, searching the arrays
 * linearly by file name.
 */
using System;
using System.Collections ;
using Microsoft.Win32;
using System.Runtime.InteropServices;

using MuxBase;

using MuxCommon;

namespace MuxParamReader
{
	/// <summary>
	/// XML パラメータ読み込みクラス
	/// </summary>
	internal partial class CParamReader : MuxWNotice {
		
		/// <summary>
		/// プロジェクト定義データ
		/// </summary>
		private ProjectDefinitionData project_definition;
		
		/// <summary>
		/// CLPI 情報リスト
		/// </summary>
		private CLPI[]	m_CLPI;
		
		/// <summary>
		/// MPLS 情報リスト
		/// </summary>
		private MPLSInfo[]		mpls;

		/// <summary>
		/// CLIP から見た DB 情報リスト
		/// </summary>
		private DbInformation_SeenFromClip[] clip;

		private	FSParameter fsParam;

		/// <summary>
		/// 記録レート
		/// </summary>
		private UInt32[]	m_pRecordingRate;
		private UInt32[]	m_pRecordingRateBD9;
		
		public CParamReader(WarningDelegate pWD)
		: base(pWD)
		{
			// Fallback rates indexed by application_type minus 1, so types 1 to 9 map to indices 0
			// to 8; GetRecordingRate uses the BD9 table when the drive type is MUXDVT_BD9.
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
		/// TS 処理を実行できるか
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool CanExecuteTS() {
			M2TSList m2tsList = null;

			m2tsList = project_definition.transaction.tsProcess.m2tsList;
			// The short circuit matters: with All_M2TS set CLIP_id is null, and !bAllM2TS being
			// false stops evaluation before CLIP_id.Length is read. With no M2TS_List, or with an
			// explicit clip list that is empty, TS processing cannot run.
			if( m2tsList == null ||
				(  (!m2tsList.bAllM2TS) && (m2tsList.CLIP_id.Length == 0))) {
				return false;
			}
			return true;
		}

		
		/// <summary>
		/// ファイル名から CLPI を取得
		/// </summary>
		public CLPI StrToCLPI(String FileName){
			// Exact, case-sensitive match on fileName; the first match wins, and null is returned
			// when nothing matches.
			for (int i = 0; i < m_CLPI.Length; i++) {
				if(String.Equals(FileName, m_CLPI[i].fileName)){
					return m_CLPI[i];
				}
			}	
			return null;
		}
		
		/// <summary>
		/// ファイル名から DbInformation_SeenFromClip を取得
		/// </summary>
		public DbInformation_SeenFromClip StrToSeenFromClip(string FileName)
		{
			// Same search over clip[], which SetSeenFromClip must have built.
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
		/// DB パラメータの作成
		/// </summary>
		public DBParameter CreateDBParameter()
		{
			DBParameter				db_param = null;
			DB_CreateParameter		db_cp = null;
			ArrayList				arrayList = null;
			DB_Allocate_Process		dbAllocate = null;
			
			db_param = new DBParameter();
			arrayList = new ArrayList();
			dbAllocate = project_definition.transaction.db_Allocate_Process;

			// The four DB files are listed only when Execute_process is set; otherwise params is
			// an empty array and the DB stage skips every file index. Entry order does not matter,
			// because the DB stage searches by eFileType.
			if( dbAllocate.Execute_process){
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
			// Paths and lists are filled in even when no DB file is listed.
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
			// Reads project_definition directly, so LoadXml must have run.
			return project_definition.transaction.db_Allocate_Process.Execute_process;
		}
		public FSParameter CreateFSParameter() {
			FSParameter fs_param = null;
			fs_param = new FSParameter();
			fs_param.FsXmlPath = project_definition.xmlList.FSDescriptorFile;			
			fs_param.Type = project_definition.information_block.driveType;
			fs_param.clip = clip;
			fs_param.Execute_Allocate = project_definition.transaction.db_Allocate_Process.Execute_Allocate;
			
			// fs_param was just created, so DBParam is still null here and a new FS_DBParam is
			// always made.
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
			return	project_definition.transaction.fsProcess;
		}

		/// <summary>
		///  クリップ間のコネクションコンディションのチェック
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private unsafe bool CheckConnectionCondition(Int32 * i) {
			// Returns false at the first clip, in clip[] order, that is MUXAPP_MAIN_INTERLEAVE and
			// has a CC6 PrevClip or NextClip, writing its index through i. A null clip array
			// passes.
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
		/// クリップファイル名の比較
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		private bool IsClipFileNameComp(CreateGroup pGroupA, CreateGroup pGroupB)
		{
			int indexA, indexB;
			string ClipnameA = null;
			string ClipnameB = null;

			// True as soon as any name appears in both groups; if either group is empty the result
			// is false.
			for (indexA = 0; indexA < pGroupA.pClipFileName.Count; indexA++)
			{
				ClipnameA = pGroupA.pClipFileName[indexA] as string;
				for (indexB = 0; indexB < pGroupB.pClipFileName.Count; indexB++)
				{
					ClipnameB = pGroupB.pClipFileName[indexB] as string;
					if(String.Equals(ClipnameA,ClipnameB))
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// クリップファイルのマージ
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
			
			// The group with the earlier FirstInTime supplies the leading names, and on a tie
			// pGroupB does. Example: A (FirstInTime 200, [c1, c2]) and B (FirstInTime 100, [c2,
			// c3]) give [c2, c3, c1].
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

				// A name from the other group is appended only if the base group does not already
				// hold it.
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
			
			// The merged list always goes to pGroupA, whichever group was the base; FirstInTime is
			// not touched here, because CreateM2TSGroup sets it.
			pGroupA.pClipFileName = temp;
			pGroupA.SeamlessConnection = MergeMuxConnectionMode(pGroupA.SeamlessConnection, pGroupB.SeamlessConnection);
			pGroupA.AngleMode = MergeAngleMode(pGroupA.AngleMode, pGroupB.AngleMode);
			
			return true;
		}
	
		/// <summary>
		/// TS create groups (CreateGroup)
		/// </summary>
		private ArrayList m_CreateGroup;

		/// <summary>
		/// Reads the project XML, then the CLIP descriptor and the play lists it names
		/// </summary>
		public void LoadXml(String XmlFileName)
		{
			CProjectReader prjReader = null;
			CCLIPReader clipReader = null;
			CMPLSReader mplsReader = null;
			int index = 0;

			// Order matters: clip[] is built from m_CLPI and mpls, and both the connection check
			// and the grouping read clip[].
			prjReader = new CProjectReader(m_pWD);
			prjReader.LoadXml(XmlFileName);
			project_definition = prjReader.Data;

			clipReader = new CCLIPReader(m_pWD, project_definition);
			clipReader.LoadXml(project_definition.xmlList.CLIPDescriptorFile);
			m_CLPI = clipReader.Data;

			mplsReader = new CMPLSReader(m_pWD);
			mplsReader.LoadXml(project_definition.xmlList.MoviePlayListFile);
			mpls = mplsReader.Data;

			SetSeenFromClip();
			unsafe {
				// index receives the position of the offending clip so that the error can name its
				// file.
				if( !CheckConnectionCondition(&index) ){
					ThrowMuxErr(MuxStatusCode.MUXERR_PARAM_READER_CONNECTION_CONDITION, clip[ index ].ClipFileName);
				}
			}
			CreateM2TSGroup();
		}

		/// <summary>
		/// Builds clip[] from the CLPIs: 3D pairs (STN_table_SS -> SubPath type 8) and CC6 links
		/// </summary>
		private void SetSeenFromClip()
		{
			DbInformation_SeenFromClip prev = null;
			DbInformation_SeenFromClip cur = null;
			int index, item;

			// One entry per CLPI, in the same order; every entry starts with no MVC type and no
			// links.
			clip = new DbInformation_SeenFromClip[ m_CLPI.Length ];
			for(index = 0; index < m_CLPI.Length; index++){
				clip[ index ] = new DbInformation_SeenFromClip();
				clip[ index ].ClipFileName = m_CLPI[ index ].fileName;
				clip[ index ].application_type = m_CLPI[ index ].clipInfo.ApplicationType;
				clip[ index ].MyClipType = MVC_Type.IR06_TYPE_NONE;
			}

			for(index = 0; index < mpls.Length; index++){
				// connection_condition 6: 前後の CLIP をつなぐ
				for(item = 1; item < mpls[ index ].PlayItems.Length; item++){
					if( mpls[ index ].PlayItems[ item ].ConnectionCondition != MuxConnectionMode.SP_END_DIV_BODY ){
						continue;
					}
					prev = StrToSeenFromClip(mpls[ index ].PlayItems[ item - 1 ].ClipInfoFileName);
					cur = StrToSeenFromClip(mpls[ index ].PlayItems[ item ].ClipInfoFileName);
					if( prev == null || cur == null ){
						continue;
					}
					GetCC6(prev).NextClip = cur;
					GetCC6(cur).PrevClip = prev;
				}
				SetPairClip(mpls[ index ]);
			}
		}

		private CC6Info GetCC6(DbInformation_SeenFromClip seen)
		{
			// Creates ConnectionConditionInfo and CC6Info on first use so that callers can assign
			// links directly.
			if( seen.CCInfo == null ){
				seen.CCInfo = new ConnectionConditionInfo();
			}
			if( seen.CCInfo.CC6 == null ){
				seen.CCInfo.CC6 = new CC6Info();
			}
			return seen.CCInfo.CC6;
		}

		/// <summary>
		/// 3D: the PlayItem clip (base view) and the dependent view of its STN_table_SS entry
		/// </summary>
		private void SetPairClip(MPLSInfo pl)
		{
			Dependent_view_video_stream dep = null;
			SubPlayItemInfo subItem = null;
			DbInformation_SeenFromClip baseView = null;
			DbInformation_SeenFromClip depView = null;
			string depName = null;

			if( pl.ExtensionData == null || pl.ExtensionData.data_block == null ){
				return;
			}
			foreach( PL_data_block block in pl.ExtensionData.data_block ){
				if( block.STN_table_SS == null ){
					continue;
				}
				// The i-th dependent-view entry pairs with the i-th PlayItem and the i-th
				// SubPlayItem of the SubPath it references; only SubPaths of type 8 are used.
				for(int item = 0; item < block.STN_table_SS.DepVideoStream.Count && item < pl.PlayItems.Length; item++){
					dep = block.STN_table_SS.DepVideoStream[ item ];
					if( pl.SubPaths[ dep.ref_to_SubPath_id ].SubPathType != 8 ){
						continue;
					}
					subItem = pl.SubPaths[ dep.ref_to_SubPath_id ].SubPlayItems[ item ];
					// An entry id of 0 names the SubPlayItem's own clip; an id n above 0 names
					// MultiClipInfoFileNames[n - 1], so id 2 reads index 1.
					if( dep.ref_to_SubClip_entry_id == 0 ){
						depName = subItem.ClipInfoFileName;
					}else{
						depName = subItem.MultiClipInfoFileNames[ dep.ref_to_SubClip_entry_id - 1 ];
					}
					baseView = StrToSeenFromClip(pl.PlayItems[ item ].ClipInfoFileName);
					depView = StrToSeenFromClip(depName);
					if( baseView == null || depView == null ){
						continue;
					}
					// Only the base view gets the master type. The pairing is recorded in both
					// directions, and the Contains checks keep play lists that repeat a pair from
					// adding it twice.
					baseView.MyClipType = MVC_Type.IR06_TYPE_MASTER_VALUE;
					if( !baseView.PairClip.Contains(depView) ){
						baseView.PairClip.Add(depView);
					}
					if( !depView.PairClip.Contains(baseView) ){
						depView.PairClip.Add(baseView);
					}
				}
			}
		}

		/// <summary>
		/// Is the clip one of the M2TS_List (All_M2TS: every CLPI)
		/// </summary>
		private bool IsM2TSTarget(string ClipFileName)
		{
			M2TSList m2tsList = project_definition.transaction.tsProcess.m2tsList;

			// Clips not among the loaded CLPIs are never targets, even with All_M2TS; otherwise
			// membership in CLIP_id is an exact string match.
			if( m2tsList == null || StrToCLPI(ClipFileName) == null ){
				return false;
			}
			if( m2tsList.bAllM2TS ){
				return true;
			}
			return Array.IndexOf(m2tsList.CLIP_id, ClipFileName) >= 0;
		}

		private void AddGroupClip(CreateGroup group, string ClipFileName)
		{
			// Adds only target clips and keeps each name once per group.
			if( IsM2TSTarget(ClipFileName) && !group.pClipFileName.Contains(ClipFileName) ){
				group.pClipFileName.Add(ClipFileName);
			}
		}

		/// <summary>
		/// Create groups: a group per play item clip; multi-angle and seamless (5/6) items in one group;
		/// groups sharing a clip merged; M2TS_List clips no play item names get their own group
		/// </summary>
		private void CreateM2TSGroup()
		{
			CreateGroup group = null;
			PlayItemInfo item = null;
			bool merged;
			int index, i, j;

			m_CreateGroup = new ArrayList();
			for(index = 0; index < mpls.Length; index++){
				group = null;
				for(i = 0; i < mpls[ index ].PlayItems.Length; i++){
					item = mpls[ index ].PlayItems[ i ];
					if( !IsM2TSTarget(item.ClipInfoFileName) ){
						// A non-target item ends the current group, so the next target item starts
						// a new one.
						group = null;
						continue;
					}
					// Consecutive target items of one play list share a group until an SP_0 item
					// starts a new one; the first item's own condition is not merged. Example:
					// targets A, B (condition 5) and C (SP_0) give {A, B} with mode 5 and {C} with
					// SP_0.
					if( group == null || item.ConnectionCondition == MuxConnectionMode.SP_0 ){
						group = new CreateGroup();
						group.FirstInTime = item.InTime;
						group.SeamlessConnection = MuxConnectionMode.SP_0;
						group.AngleMode = TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_NONE;
						m_CreateGroup.Add(group);
					}else{
						group.SeamlessConnection = MergeMuxConnectionMode(group.SeamlessConnection, item.ConnectionCondition);
					}
					AddGroupClip(group, item.ClipInfoFileName);
					// Angle clips join the same group and mark it multi-angle.
					if( item.IsMultiAngle && item.AngleClipFileNames != null ){
						group.AngleMode = TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_MULTI;
						for(j = 0; j < item.AngleClipFileNames.Length; j++){
							AddGroupClip(group, item.AngleClipFileNames[ j ]);
						}
					}
				}
			}

			// 同じ CLIP を持つグループをまとめる
			do {
				// After each merge the scan restarts from the beginning because the list has
				// shrunk. The loop ends after a full pass finds no shared clip, so groups linked
				// through a chain of shared clips all end up as one. The surviving group keeps the
				// earlier FirstInTime.
				merged = false;
				for(i = 0; i < m_CreateGroup.Count && !merged; i++){
					for(j = i + 1; j < m_CreateGroup.Count && !merged; j++){
						CreateGroup groupA = m_CreateGroup[ i ] as CreateGroup;
						CreateGroup groupB = m_CreateGroup[ j ] as CreateGroup;
						if( IsClipFileNameComp(groupA, groupB) ){
							MergeClipFile(groupA, groupB);
							if( groupB.FirstInTime < groupA.FirstInTime ){
								groupA.FirstInTime = groupB.FirstInTime;
							}
							// j is always greater than i, so removing it leaves groupA at index i.
							m_CreateGroup.RemoveAt(j);
							merged = true;
						}
					}
				}
			} while( merged );

			// プレイリストにない CLIP
			for(index = 0; index < m_CLPI.Length; index++){
				// Each remaining target CLPI that no play item names gets a group of its own, with
				// FirstInTime left at 0.
				if( !IsM2TSTarget(m_CLPI[ index ].fileName) || IsInGroup(m_CLPI[ index ].fileName) ){
					continue;
				}
				group = new CreateGroup();
				group.SeamlessConnection = MuxConnectionMode.SP_0;
				group.AngleMode = TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_NONE;
				group.pClipFileName.Add(m_CLPI[ index ].fileName);
				m_CreateGroup.Add(group);
			}
		}

		private bool IsInGroup(string ClipFileName)
		{
			for(int index = 0; index < m_CreateGroup.Count; index++){
				if( (m_CreateGroup[ index ] as CreateGroup).pClipFileName.Contains(ClipFileName) ){
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// A new list of copies of the create groups (the TS stage empties it)
		/// </summary>
		public ArrayList GetM2TSCreateGroup()
		{
			ArrayList list = new ArrayList();
			CreateGroup group = null;

			// Both the group objects and their name lists are new, so changes made by the caller
			// do not reach m_CreateGroup.
			foreach( CreateGroup src in m_CreateGroup ){
				group = new CreateGroup();
				group.pClipFileName = new ArrayList(src.pClipFileName);
				group.AngleMode = src.AngleMode;
				group.FirstInTime = src.FirstInTime;
				group.SeamlessConnection = src.SeamlessConnection;
				list.Add(group);
			}
			return list;
		}

		/// <summary>
		/// TS_recording_rate, or the table value by application_type where it is 0
		/// </summary>
		public UInt32 GetRecordingRate(String ClipFileName)
		{
			ClipInfo info = StrToCLPI(ClipFileName).clipInfo;

			// A nonzero TS_recording_rate in the CLPI wins; the name must match a loaded CLPI.
			// Otherwise the table is used: ApplicationType 3 on a drive that is not BD9 reads
			// m_pRecordingRate[2], which is 1875000.
			if( info.TSRecordingRate != 0 ){
				return info.TSRecordingRate;
			}
			if( GetDriveType() == MuxDriveType.MUXDVT_BD9 ){
				return m_pRecordingRateBD9[ (int)info.ApplicationType - 1 ];
			}
			return m_pRecordingRate[ (int)info.ApplicationType - 1 ];
		}

		public MuxDriveType GetDriveType()
		{
			return project_definition.information_block.driveType;
		}

		/// <summary>
		/// Number of STC sequences of the clip
		/// </summary>
		public void GetCount_Sequence(string clipFileName, ref uint count)
		{
			// The clip name must match a loaded CLPI.
			count = (uint)StrToCLPI(clipFileName).stcSequenceInfo.Length;
		}

		/// <summary>
		/// Number of ES of the clip's STC sequence
		/// </summary>
		public void GetCount_ES(string clipFileName, int seqIndex, ref uint count)
		{
			// seqIndex must lie within the clip's stcSequenceInfo array.
			count = (uint)StrToCLPI(clipFileName).stcSequenceInfo[ seqIndex ].EsDataInfo.Length;
		}

		/// <summary>
		/// Merged connection mode: the stronger seamless mode (6 over 5 over none)
		/// </summary>
		private MuxConnectionMode MergeMuxConnectionMode(MuxConnectionMode modeA, MuxConnectionMode modeB)
		{
			// Compares the underlying enum values and keeps the larger.
			return (modeA > modeB) ? modeA : modeB;
		}

		/// <summary>
		/// Merged angle mode: multi-angle when either is
		/// </summary>
		private TS_Wapper.TSWRAP_AngleMode MergeAngleMode(TS_Wapper.TSWRAP_AngleMode modeA, TS_Wapper.TSWRAP_AngleMode modeB)
		{
			if( modeA == TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_MULTI || modeB == TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_MULTI ){
				return TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_MULTI;
			}
			return TS_Wapper.TSWRAP_AngleMode.TSWRAP_ANGLE_NONE;
		}
	}
}
