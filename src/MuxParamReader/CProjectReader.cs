/*
 * Parses the project XML into a ProjectDefinitionData. LoadXml validates the file against the
 * schema it references. It then passes each element child of the root, by local name, to the
 * parser for Information, XML_List or Transaction, and Transaction in turn hands TS_process and
 * DB_Allocate_process to their own parsers. Each parser walks ChildNodes, skips non-element nodes
 * such as comments and whitespace, and ignores names it does not know. For plain fields a later
 * duplicate element overwrites an earlier one. Data exposes the result once LoadXml has run, and
 * LoadValidatedXml can be called without an instance.
 */
using System;
using System.Collections;

using System.Xml;
using System.Xml.Schema;

using MuxBase;
using MuxCommon;

namespace MuxParamReader
{
	/// <summary>
	/// XML プロジェクト読み込みクラス
	/// </summary>
	internal partial class CProjectReader : MuxWNotice {
		
		/// <summary>
		/// プロジェクトデータ
		/// </summary>
		private ProjectDefinitionData prjData;
		
		/// <summary>
		/// プロジェクトデータ
		/// </summary>
		public ProjectDefinitionData Data{
			// Set by LoadXml; each call replaces it with a new object.
			get{return prjData;}
		}
		public CProjectReader(WarningDelegate pWD)
			: base(pWD)
		{
			return;
		}
		
		/// <summary>
		/// XML スキーマ検証のコールバック
		/// </summary>
		private void ValidationCallBack(
			object sender,
			System.Xml.Schema.ValidationEventArgs args)
		{
			// Called by the validating reader for each schema error; the message text is passed on
			// with the validation error code.
			ThrowMuxErr(MuxStatusCode.MUXERR_PARAM_READER_VALIDATION_ERROR,
				args.Message );
		}

		/// <summary>
		/// INFORMATION BLOCK を解析する
		/// </summary>
		/// <param name="pNode">INFORMATION BLOCK のノード</param>
		/// <returns>INFORMATION BLOCK の解析結果</returns>
		private Information_Block getBlockInformation(XmlNode pNode)
		{
			XmlNodeList     nodeList=null;
			Information_Block  is_tmp=null;

			String          NodeName;
			int				iCount;
			
			nodeList = pNode.ChildNodes;
			is_tmp = new Information_Block();
			// Stays MUXDVT_BD_ROM when no DriveType element is present.
			is_tmp.driveType = MuxDriveType.MUXDVT_BD_ROM;
			for( iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				
				NodeName = nodeList[iCount].LocalName;
				// Element names are compared exactly and case-sensitively.
				if( String.Equals( NodeName, "ProjectName" )) {
					is_tmp.projectName = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "Author" )) {
					is_tmp.author = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "Manufacturer" )) {
					is_tmp.manufacturer = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "DriveType" )) {
					is_tmp.driveType = ConvStringToMuxDriveType( nodeList[iCount].InnerText);
				}
			}
			return is_tmp;
		}
		/// <summary>
		/// XML_List を解析する
		/// </summary>
		/// <param name="pNode">XML_List のノード</param>
		/// <returns>XML_List の解析結果</returns>
		private Xml_List getBlockXml_List(XmlNode pNode)
		{
			XmlNodeList     nodeList = null;
			Xml_List         x_tmp = null;
			String          NodeName = null;
			int				iCount;
			
			x_tmp = new Xml_List();
			nodeList = pNode.ChildNodes;
			for(iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				
				NodeName = nodeList[iCount].LocalName;
				if( String.Equals( NodeName, "IndexTableFile" )) {
					x_tmp.IndexTableFile = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "MovieObjectFile" )) {
					x_tmp.MovieObjectFile = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "MoviePlayListFile" )) {
					x_tmp.MoviePlayListFile = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "CLIPDescriptorFile" )) {
					x_tmp.CLIPDescriptorFile = nodeList[iCount].InnerText;
				}else if(String.Equals( NodeName, "FSDescriptorFile" )) {
					x_tmp.FSDescriptorFile = nodeList[iCount].InnerText;
				}
			}
			return x_tmp;
		}
		/// <summary>
		/// TRANSACTION BLOCK を解析する
		/// </summary>
		/// <param name="pNode">TRANSACTION BLOCK のノード</param>
		/// <returns>TRANSACTION BLOCK の解析結果</returns>
		private Transaction getBlockTransaction(XmlNode pNode)
		{
			XmlNodeList     nodeList = null;
			Transaction      t_tmp = null;
			String          NodeName = null;
			int				iCount;
			
			t_tmp = new Transaction();
			nodeList = pNode.ChildNodes;
			for(iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				
				NodeName = nodeList[iCount].LocalName;
				if( String.Equals( NodeName, "TS_process" )) {
					t_tmp.tsProcess = getBlockTS_process( nodeList[iCount] );
				}else if(String.Equals( NodeName, "DB_Allocate_process" )) {
					t_tmp.db_Allocate_Process = getBlockDB_Allocate_process( nodeList[iCount] );
				}else if(String.Equals( NodeName, "FS_process" )) {
					// XmlConvert.ToBoolean accepts only "true", "false", "1" or "0", with
					// surrounding whitespace allowed, and throws FormatException on anything else.
					t_tmp.fsProcess = XmlConvert.ToBoolean( nodeList[iCount].InnerText );
				}
			}
			
			return t_tmp;
		}
		/// <summary>
		/// DB_Allocate_process を解析する
		/// </summary>
		/// <param name="pNode">DB_Allocate_process のノード</param>
		/// <returns>DB_Allocate_process の解析結果</returns>
		private DB_Allocate_Process getBlockDB_Allocate_process(XmlNode pNode)
		{
			DB_Allocate_Process dap_tmp = null;
			XmlNodeList nodeList = null;
			XmlNodeList nodeList2 = null;
			String NodeName = null;
			String NodeText = null;
			bool execFlag=false;
			int iCount;
			int iCount2;

			nodeList = pNode.ChildNodes;
			dap_tmp = new DB_Allocate_Process();
			dap_tmp.Execute_Allocate = true;

			for(iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				
				NodeName = nodeList[iCount].LocalName;
				NodeText = nodeList[iCount].InnerText;
				if( String.Equals( NodeName, "Execute_process" )) {
					dap_tmp.Execute_process = XmlConvert.ToBoolean( NodeText );
				}else if(String.Equals( NodeName, "Execute_Allocate" )) {
					dap_tmp.Execute_Allocate = XmlConvert.ToBoolean( NodeText );
					execFlag = true;
				}else if(String.Equals( NodeName, "DB_dirs" )) {
					// Only DB_Intermediatefile_dir and DB_output_dir inside DB_dirs are read; any
					// that are missing stay unset.
					nodeList2 = nodeList[iCount].ChildNodes;
					for( iCount2 = 0; iCount2 < nodeList2.Count; iCount2++) {
						if( nodeList2[iCount2].NodeType !=  XmlNodeType.Element ) {
							continue;
						}
				
						NodeName = nodeList2[iCount2].LocalName;
						if( String.Equals( NodeName, "DB_Intermediatefile_dir" )) {
							dap_tmp.DB_Intermediatefile_dir = nodeList2[iCount2].InnerText;
						}else if(String.Equals( NodeName, "DB_output_dir" )) {
							dap_tmp.DB_output_dir = nodeList2[iCount2].InnerText;
						}
					}
				}
			}
			// If no Execute_Allocate element appeared, it follows Execute_process. For example,
			// Execute_process true with no Execute_Allocate element gives both true, while an
			// explicit Execute_Allocate false is kept.
			if( ! execFlag ){
				dap_tmp.Execute_Allocate = dap_tmp.Execute_process;
			}

			return dap_tmp;
		}
		/// <summary>
		/// MoviePlayList_id を解析する
		/// </summary>
		/// <param name="pNode">MoviePlayList_id のノード</param>
		/// <returns>MoviePlayList_id の解析結果</returns>
		private int[] getBlockMoviePlayList_id(XmlNode pNode)
		{
			XmlNodeList     nodeList = null;
			ArrayList		MplsList = null;
			int				iCount;

			nodeList = pNode.ChildNodes;
			MplsList = new ArrayList();

			for( iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				// Collects the integer text of each element child in document order;
				// XmlConvert.ToInt32 throws on text that is not an integer.
				MplsList.Add( XmlConvert.ToInt32(nodeList[iCount].InnerText) );
			}
			return	(int [])MplsList.ToArray(typeof(int));
		}
		/// <summary>
		/// CLPIList_id を解析する
		/// </summary>
		/// <param name="pNode">CLPIList_id のノード</param>
		/// <returns>CLPIList_id の解析結果</returns>
		private int[] getBlockCLPIList_id(XmlNode pNode)
		{
			XmlNodeList     nodeList = null;
			ArrayList		ClpiList = null;
			int				iCount;

			nodeList = pNode.ChildNodes;
			ClpiList = new ArrayList();

			for( iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				// Same collection as for MoviePlayList_id: integers in document order, throwing on
				// bad text.
				ClpiList.Add( XmlConvert.ToInt32(nodeList[iCount].InnerText) );
			}
			return	(int [])ClpiList.ToArray(typeof(int));
		}
		/// <summary>
		/// TS_process を解析する
		/// </summary>
		/// <param name="pNode">TS_process のノード</param>
		/// <returns>TS_process の解析結果</returns>
		private TS_process getBlockTS_process(XmlNode pNode)
		{
			TS_process      ts_tmp = null;
			XmlNodeList     nodeList = null;
			XmlNodeList     nodeList2 = null;
			String          NodeName = null;
			int iCount, iCount2;
			XmlAttribute	xAttribute = null;
			XmlAttributeCollection collection = null;
			String			Attname = null;

			nodeList = pNode.ChildNodes;
			ts_tmp = new TS_process();

			for(iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				
				NodeName = nodeList[iCount].LocalName;
				if( String.Equals( NodeName, "M2TS_List" )) {
					ts_tmp.m2tsList = new M2TSList();
					collection = nodeList[iCount].Attributes;
					// 属性を順に読み込む
					for(iCount2 = 0; iCount2 < collection.Count; iCount2++) {
						xAttribute = collection[ iCount2 ];
						Attname = xAttribute.LocalName;
						if( String.Equals( Attname, "All_M2TS" ) ) {
							// For an attribute, InnerText is its value; other attributes are
							// ignored.
							ts_tmp.m2tsList.bAllM2TS = 
							    XmlConvert.ToBoolean( xAttribute.InnerText );
						}
					}

					// The clip list is read from the element's children only when All_M2TS is
					// false. With All_M2TS true CLIP_id is null, which CanExecuteTS and
					// IsM2TSTarget allow for.
					if(!ts_tmp.m2tsList.bAllM2TS){
						ts_tmp.m2tsList.CLIP_id = getBlockCLIP_id( nodeList[iCount] );
					}else{
						ts_tmp.m2tsList.CLIP_id = null;
					}

				}else if(String.Equals( NodeName, "TP_extra_header" )) {
				}else if(String.Equals( NodeName, "Log_file_flags" )) {
					nodeList2 = nodeList[iCount].ChildNodes;
					for( iCount2 = 0; iCount2 < nodeList2.Count; iCount2++) {
						if( nodeList2[iCount2].NodeType !=  XmlNodeType.Element ) {
							continue;
						}
				
						NodeName = nodeList2[iCount2].LocalName;

						
						// Each true flag adds its own bit: Aui 1, Buffer 2, General 4, Packet 8.
						// For example, Buffer and Packet both true give tsLogFlag 10.
						if( String.Equals( NodeName, "Buffer" )) {
							if(XmlConvert.ToBoolean( nodeList2[iCount2].InnerText )){
								ts_tmp.tsLogFlag += 2;   
							}
						}else if(String.Equals( NodeName, "Packet" )) {
							if(XmlConvert.ToBoolean( nodeList2[iCount2].InnerText )){
								ts_tmp.tsLogFlag += 8;
							}
						}else if(String.Equals( NodeName, "General" )) {
							if(XmlConvert.ToBoolean( nodeList2[iCount2].InnerText )){
								ts_tmp.tsLogFlag += 4;
							}
						}else if(String.Equals( NodeName, "Aui" )) {
							if(XmlConvert.ToBoolean( nodeList2[iCount2].InnerText )){
								ts_tmp.tsLogFlag += 1;
							}
						}
					}
				}
			}
			return ts_tmp;
		}
		/// <summary>
		/// CLIP_id を解析する
		/// </summary>
		/// <param name="pNode">CLIP_id のノード</param>
		/// <returns>CLIP_id の解析結果</returns>
		private String[] getBlockCLIP_id(XmlNode pNode)
		{
			XmlNodeList     nodeList = null;
			ArrayList		ClipList = null;
			int				iCount;

			nodeList = pNode.ChildNodes;
			ClipList = new ArrayList();

			for( iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}
				// Names are kept as raw InnerText, without trimming, and are later matched exactly
				// against CLPI file names.
				ClipList.Add( nodeList[iCount].InnerText);
			}

			return  (String [])ClipList.ToArray(typeof (String));
		}
	
		/// <summary>
		/// プロジェクト XML を読む (XML が指すスキーマで検証する)
		/// </summary>
		/// <param name="fileName">プロジェクト XML ファイル名</param>
		public void LoadXml(String fileName)
		{
			XmlDocument     doc = null;
			XmlNodeList     nodeList = null;
			String          NodeName = null;
			int				iCount;

			// Parsing and validation happen in one pass, so a schema error raises through
			// ValidationCallBack before any block is read.
			doc = LoadValidatedXml(fileName, new ValidationEventHandler(ValidationCallBack));
			prjData = new ProjectDefinitionData();
			// Children are matched by LocalName, so a namespace prefix on an element does not
			// change the match.
			nodeList = doc.DocumentElement.ChildNodes;
			for(iCount = 0; iCount < nodeList.Count; iCount++) {
				if( nodeList[iCount].NodeType !=  XmlNodeType.Element ) {
					continue;
				}

				NodeName = nodeList[iCount].LocalName;
				if( String.Equals( NodeName, "Information" )) {
					prjData.information_block = getBlockInformation( nodeList[iCount] );
				}else if(String.Equals( NodeName, "XML_List" )) {
					prjData.xmlList = getBlockXml_List( nodeList[iCount] );
				}else if(String.Equals( NodeName, "Transaction" )) {
					prjData.transaction = getBlockTransaction( nodeList[iCount] );
				}
			}
		}

		/// <summary>
		/// XML を読む (XML が指すスキーマで検証し、エラーは handler へ)
		/// </summary>
		internal static XmlDocument LoadValidatedXml(String fileName, ValidationEventHandler handler)
		{
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ValidationType = ValidationType.Schema;
			// ProcessSchemaLocation makes the reader load schemas named by xsi:schemaLocation in
			// the document, and ProcessInlineSchema loads schemas embedded in it.
			settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessSchemaLocation;
			settings.ValidationFlags |= XmlSchemaValidationFlags.ProcessInlineSchema;
			// Problems are reported to the handler while the document is read, not collected
			// afterwards.
			settings.ValidationEventHandler += handler;

			XmlDocument doc = new XmlDocument();
			XmlReader reader = XmlReader.Create(fileName, settings);
			// The finally block closes the reader, and with it the file, even when Load or the
			// handler throws.
			try {
				doc.Load(reader);
			} finally {
				reader.Close();
			}
			return doc;
		}

		/// <summary>
		/// DriveType の文字列を MuxDriveType にする
		/// </summary>
		private MuxDriveType ConvStringToMuxDriveType(String str)
		{
			// Surrounding whitespace is trimmed, but the comparison is case-sensitive, so only
			// "BD9" maps to MUXDVT_BD9. Any other text, "bd9" included, gives MUXDVT_BD_ROM.
			if( String.Equals( str.Trim(), "BD9" )) {
				return MuxDriveType.MUXDVT_BD9;
			}
			return MuxDriveType.MUXDVT_BD_ROM;
		}
	}
}
