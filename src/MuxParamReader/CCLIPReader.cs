/*
 * Turns a CLIP descriptor XML file into an array of CLPI objects that Data exposes. LoadXml loads
 * the document through a validating loader whose schema events go to ValidationCallBack.
 * getBlockAllCLPIs then builds one CLPI per CLPI element, and getBlockCLPI hands each child block
 * (clip info, STC sequences, program streams, mux options, M2TS directories, extension data) to
 * its own parser. Stream coding info is dispatched on a hexadecimal stream_coding_type to video,
 * audio or graphics readers that fill a type-specific info object. Elements are matched by local
 * name, and unknown ones are skipped except inside three strict descriptor parsers.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.XPath;
using System.Xml.Xsl;
using System.Collections;

using MuxBase;
using MuxCommon;


namespace MuxParamReader
{
    partial class CCLIPReader : MuxWNotice
    {
        /// <summary>
        /// Project settings supplied at construction. getBlockCLPI reads
        /// project_data.transaction.tsProcess.copyPermissionIndicator for every CLPI, so this
        /// object and that chain must be non-null before LoadXml is called.
        /// </summary>
        ProjectDefinitionData project_data = null;

        /// <summary>
        /// Result of the last successful LoadXml call, with one entry per CLPI element in document
        /// order. It is null until LoadXml has completed once.
        /// </summary>
        private CLPI[] clip = null;
        /// <summary>
        /// Returns the field's array reference itself, so element changes made by a caller are seen
        /// by this reader as well.
        /// </summary>
        public CLPI[] Data
        {
            get { return clip; }
        }

        /// <summary>
        /// Warnings go to the MuxWNotice base through pWD. The project is kept only for the
        /// defaults applied while parsing.
        /// </summary>
        public CCLIPReader(WarningDelegate pWD, ProjectDefinitionData project) : base(pWD)
        {
            this.project_data = project;
        }

        /// <summary>
        /// Passed to the validating loader in LoadXml. Every validation event it receives is
        /// reported as MUXPERR_CLIPBUS_SCHEMARESULT_NG carrying the validator's message, with no
        /// distinction made between event severities.
        /// </summary>
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_SCHEMARESULT_NG, args.Message);
        }


        /// <summary>
        /// Walks the direct children of the root element and builds one CLPI per child named CLPI,
        /// in document order; other elements are ignored. Each CLPI must carry a non-blank FileName
        /// attribute that no earlier CLPI used. Example: with three CLPI children named 00001,
        /// 00002, 00001, the first two are accepted and the third is reported as
        /// MuxErr_ParseDuplicateCLPIName with the text 00001.
        /// </summary>
        private CLPI[] getBlockAllCLPIs(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            int i = 0;
            string localname = null;
            String filename = null;
            XmlAttributeCollection attrColl = null;
            XmlAttribute attr = null;
            // Untyped list of accepted CLPIs; it is converted to a CLPI[] by ToArray(typeof(CLPI))
            // at the end.
            ArrayList arr_clpi = new ArrayList();
            CLPI clpi = null;
            CLPI tmp_clpi = null;

            for (i = 0; i < nodeList.Count; i++)
            {
                // Whitespace text and comment nodes between elements are skipped here; most loops
                // in this reader repeat the same check before looking at a name.
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                // LocalName ignores any namespace prefix, so a prefixed CLPI element matches just
                // as an unprefixed one does.
                localname = nodeList.Item(i).LocalName;
                if (localname.Equals("CLPI"))
                {
                    // 属性取得
                    attrColl = nodeList.Item(i).Attributes;
                    // Reset for each CLPI so that a FileName found on a previous element is never
                    // carried over to this one.
                    filename = null;
                    int j = 0;
                    for (j = 0; j < attrColl.Count; j++)
                    {
                        attr = attrColl[j];
                        localname = attr.LocalName;
                        // Only the first attribute whose local name is FileName is used; the loop
                        // stops as soon as it is found.
                        if (localname.Equals("FileName"))
                        {
                            filename = attr.InnerText;
                            break;
                        }
                        else
                            continue;
                    }
                    // The blank check trims whitespace, so a value of only spaces counts as empty.
                    // The stored name, however, keeps its original untrimmed text.
                    if (filename == null || filename.Trim().Equals(""))
                        ThrowMuxErr(MuxStatusCode.MuxErr_ParseInvalidCLPIName, "CLPI FileName of CLIPDescriptor is empty");

                    #region 重複チェック
                    // Linear scan over the CLPIs already accepted. The comparison is exact and
                    // case-sensitive, so ABC and abc count as different names, as do names
                    // differing only by surrounding spaces.
                    int clipnum = arr_clpi.Count;
                    for (j = 0; j < clipnum; j++)
                    {
                        tmp_clpi = arr_clpi[j] as CLPI;
                        if (filename.Equals(tmp_clpi.fileName))
                        {
                            ThrowMuxErr(MuxStatusCode.MuxErr_ParseDuplicateCLPIName, filename);
                        }
                    }
                    #endregion
                    // CLPI 取得
                    clpi = getBlockCLPI(nodeList.Item(i));
                    // fileName is assigned after getBlockCLPI returns, because that parser only
                    // looks at the element's children and never reads its attributes.
                    clpi.fileName = filename;
                    arr_clpi.Add(clpi);
                }
            }
            // An empty array, not null, is returned when the root has no CLPI children.
            return arr_clpi.ToArray(typeof(CLPI)) as CLPI[];
        }


        /// <summary>
        /// Builds one CLPI from the children of a CLPI element, dispatching by element name to the
        /// block parsers; unmatched names fall through untouched. Defaults are set first, so a CLPI
        /// without TP_extra_header or MuxOption still carries populated objects for them. If an
        /// element appears twice, the later one's result overwrites the earlier.
        /// </summary>
        private CLPI getBlockCLPI(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            CLPI ret = null;
            XmlNode nd = null;
            String localname = null;
            ret = new CLPI();

            // TP_extra_headerのdefault値を設定する
            ret.tpExtraHeader = new TpExtra_header();
            // The default copy permission comes from the project's TS process settings, the same
            // source getBlockTpExtraHeaderCopyPermission falls back to.
            ret.tpExtraHeader.copy_permission_indicator = this.project_data.transaction.tsProcess.copyPermissionIndicator;

            // This default flags object is replaced wholesale, not merged, when a MuxOption
            // element is present.
            ret.muxOption = new MuxOptionFlags();
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                nd = nodeList.Item(i);
                localname = nd.LocalName;
                if (localname.Equals("ClipInfo"))
                {
                    // clipInfo, stcSequenceInfo, m2tsDirList and extensionData are only assigned
                    // when their elements exist; otherwise they keep whatever a new CLPI holds.
                    ret.clipInfo = getBlockClipInfo(nd);
                }
                else if (localname.Equals("SequenceInfo"))
                {
                    ret.stcSequenceInfo = getBlockSequenceInfo(nd);
                }
                else if (localname.Equals("ProgramInfo"))
                {
                    // ProgramInfo is written straight into ret.programInfo by setBlockProgramInfo
                    // instead of being returned.
                    setBlockProgramInfo(ret, nd);
                }
                else if (localname.Equals("HDMV_TS_Descriptor"))
                {
                    continue; //現時点では必要ないのでスルー
                }
                else if (localname.Equals("TP_extra_header"))
                {
                    continue; //現時点では、HDMV_TSからの値をdefaultで使用する
                }
                else if (localname.Equals("MuxOption"))
                {
                    ret.muxOption = getBlockMuxOption(nd);
                }
                
                else if (localname.Equals("M2TSDirectoryList"))
                {
                    ret.m2tsDirList = getBlockM2TSDirectoryList(nd);
                }

                else if (localname.Equals("ExtensionData"))
                {
                    ret.extensionData = getBlockExtensionData(nd);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads application_type and TS_recording_rate as unsigned decimal integers through
        /// XmlConvert, then requires application_type to lie in 1..9. Values 1 and 9 pass, while 0
        /// and 10 are reported as MuxErr_ParseInvalidCLPIName. Non-numeric or negative text makes
        /// XmlConvert throw, and that exception is not caught in this method.
        /// </summary>
        private ClipInfo getBlockClipInfo(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            ClipInfo retvalue = null;
            int i = 0;
            String localname = null;

            retvalue = new ClipInfo();
            // The rate stays zero unless a TS_recording_rate element is present.
            retvalue.TSRecordingRate = 0;
            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                localname = nodeList.Item(i).LocalName;
                if (localname.Equals("application_type"))
                {
                    // The parsed number is cast straight to MuxAppType, so any UInt32 value
                    // converts; the range check after the loop is what limits it.
                    retvalue.ApplicationType = (MuxAppType)XmlConvert.ToUInt32(nodeList.Item(i).InnerText);
                }
                else if (localname.Equals("TS_recording_rate"))
                {
                    retvalue.TSRecordingRate = XmlConvert.ToUInt32(nodeList.Item(i).InnerText);
                }
            }
            if((int)retvalue.ApplicationType<1 || (int)retvalue.ApplicationType>9){
               ThrowMuxErr(MuxStatusCode.MuxErr_ParseInvalidCLPIName, "<application_type> is not between from 1 to 9");
            }
            return retvalue;
        }

        /// <summary>
        /// Descends into Loop_ATC_sequence and returns the STC sequences of its first ATC_sequence
        /// element. Because of the early return, later ATC_sequence elements and later
        /// Loop_ATC_sequence elements are not visited, and number_of_ATC_sequences is skipped
        /// without being read. Returns null when no ATC_sequence is found, which leaves
        /// stcSequenceInfo null in the CLPI.
        /// </summary>
        private STCSequenceInfo[] getBlockSequenceInfo(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            int i = 0;
            string tmp = null;

            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("number_of_ATC_sequences"))
                {
                    continue;
                }
                else if (tmp.Equals("Loop_ATC_sequence"))
                {
                    XmlNodeList atcSeqList = nodeList.Item(i).ChildNodes;
                    int j = 0;
                    for (j = 0; j < atcSeqList.Count; j++)
                    {
                        if (atcSeqList.Item(j).NodeType != XmlNodeType.Element)
                            continue;

                        tmp = atcSeqList.Item(j).LocalName;
                        if (tmp.Equals("ATC_sequence"))
                            return getBlockATCSequence(atcSeqList.Item(j));
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Same pattern one level down. The first Loop_STC_sequence yields an array holding every
        /// STC_sequence child in document order, and number_of_STC_sequences is skipped. An empty
        /// loop gives an empty array, while a missing loop gives null.
        /// </summary>
        private STCSequenceInfo[] getBlockATCSequence(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            int i = 0;
            string tmp = null;
            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("number_of_STC_sequences"))
                {
                    continue;
                }
                else if (tmp.Equals("Loop_STC_sequence"))
                {
                    XmlNodeList seqList = nodeList.Item(i).ChildNodes;
                    ArrayList arrSeq = new ArrayList();
                    int j = 0;
                    for (j = 0; j < seqList.Count; j++)
                    {
                        if (seqList.Item(j).NodeType != XmlNodeType.Element)
                            continue;

                        tmp = seqList.Item(j).LocalName;
                        if (tmp.Equals("STC_sequence"))
                            arrSeq.Add(getBlockSTCSequence(seqList.Item(j)));
                    }
                    return (arrSeq.ToArray(typeof(STCSequenceInfo)) as STCSequenceInfo[]);
                }
            }
            return null;
        }

        /// <summary>
        /// Fills one STCSequenceInfo from stc_id, the two presentation times and any number of
        /// ESData_TS children; startTimeStamp is recognised but ignored. stc_id must fit a UInt16
        /// (0..65535) or XmlConvert throws. Both presentation times are doubled as they are read,
        /// so 45000 in the XML is stored as 90000.
        /// </summary>
        private STCSequenceInfo getBlockSTCSequence(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            STCSequenceInfo retvalue = null;
            string tmp = null;
            ArrayList arr = null;

            retvalue = new STCSequenceInfo();
            arr = new ArrayList();

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("stc_id"))
                {
                    retvalue.Stc_Id = XmlConvert.ToUInt16(nodeList.Item(i).InnerText);
                }
                else if (tmp.Equals("startTimeStamp"))
                {
                    //何もしない
                }
                else if (tmp.Equals("presentation_start_time"))
                {
                    //90kHz*90000ticks= 45000Hz*180000ticks
                    retvalue.PresentationStartTime = XmlConvert.ToUInt64(nodeList.Item(i).InnerText) * 2UL;
                }
                else if (tmp.Equals("presentation_end_time"))
                {
                    //90kHz*90000ticks= 45000Hz*180000ticks
                    retvalue.PresentationEndTime = XmlConvert.ToUInt64(nodeList.Item(i).InnerText) * 2UL;
                }
                else if (tmp.Equals("ESData_TS"))
                {
                    // Each ESData_TS element becomes one entry. Their order in the XML does not
                    // decide the final order, because of the sort that follows.
                    arr.Add(getBlockESData_TS(nodeList.Item(i)));
                }
            }
            // ArrayList.Sort uses the default comparer, so the ESData type's own comparison
            // decides the stored order of EsDataInfo.
            arr.Sort();
            // With no ESData_TS children, EsDataInfo becomes an empty array rather than null.
            retvalue.EsDataInfo = (arr.ToArray(typeof(ESData)) as ESData[]);

            return retvalue;
        }

        /// <summary>
        /// Reads one elementary-stream entry. stream_PID and the three input file names are kept as
        /// raw text, while ESData_RwBufferSize and stream_presentation_start_time are parsed as
        /// unsigned decimals. Unlike the STC presentation times, the start time here is not
        /// doubled. A missing element leaves StreamPresentationStartTime at 0 and the other fields
        /// as a new ESData has them.
        /// </summary>
        private ESData getBlockESData_TS(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            ESData retvalue = null;
            string tmp = null;
            retvalue = new ESData();
            retvalue.StreamPresentationStartTime = 0;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("stream_PID"))
                {
                    retvalue.Stream_PID = nodeList.Item(i).InnerText;
                }
                else if (tmp.Equals("stream_presentation_start_time"))
                {
                    retvalue.StreamPresentationStartTime = XmlConvert.ToUInt64(nodeList.Item(i).InnerText);
                }
                else if (tmp.Equals("VES_InputFilename"))
                {
                    retvalue.VES_InputFileName = nodeList.Item(i).InnerText;
                }
                else if (tmp.Equals("MUI_InputFilename"))
                {
                    retvalue.MUI_InputFileName = nodeList.Item(i).InnerText;
                }
                else if (tmp.Equals("OUI_InputFilename"))
                {
                    retvalue.OUI_InputFileName = nodeList.Item(i).InnerText;
                }
                else if (tmp.Equals("ESData_RwBufferSize"))
                {
                    retvalue.ESData_RwBufferSize = XmlConvert.ToUInt32(nodeList.Item(i).InnerText);
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Copies the intermediate-file and output directory settings. The directories stay as
        /// text, and the buffer sizes are parsed as UInt32, so 65536 is accepted while -1 or 64K
        /// makes XmlConvert throw. Unknown children are skipped.
        /// </summary>
        private M2TSDirectoryList getBlockM2TSDirectoryList(XmlNode pNode)
        {
            var nd = pNode.ChildNodes;
            M2TSDirectoryList retvalue = null;
            string localname = null;
            String text = null;

            retvalue = new M2TSDirectoryList();
            for (int i = 0; i < nd.Count; i++)
            {
                if (nd.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                localname = nd.Item(i).LocalName;
                text = nd.Item(i).InnerText;
                if (localname.Equals("TS_Intermediatefile_dir"))
                {
                    retvalue.TS_Intermediatefile_dir = text;
                }
                else if (localname.Equals("TS_Intermediatefile_RwBufferSize"))
                {
                    retvalue.TS_Intermediatefile_RwBufferSize = XmlConvert.ToUInt32(text);
                }
                else if (localname.Equals("TS_M2TS_output_dir"))
                {
                    retvalue.TS_M2TS_output_dir = text;
                }
                else if (localname.Equals("TS_M2TS_output_RwBufferSize"))
                {
                    retvalue.TS_M2TS_output_RwBufferSize = XmlConvert.ToUInt32(text);
                }
                else
                    continue;
            }
            return retvalue;
        }

        /// <summary>
        /// Reads one ext_data_entry, taking ID1 and ID2 as UInt32 decimal values and ignoring any
        /// other children. An absent ID leaves that field as the new object has it.
        /// </summary>
        private Ext_data_entries getBlockExtdataentries(XmlNode pNode)
        {
            int i;
            XmlNodeList nd = pNode.ChildNodes;
            Ext_data_entries ext_data_entries = new Ext_data_entries();
            String localname;
            String text;
            for (i = 0; i < nd.Count; i++)
            {
                if (nd.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                localname = nd.Item(i).LocalName;
                text = nd.Item(i).InnerText;
                if (localname.Equals("ID1"))
                {
                    ext_data_entries.ID1 = XmlConvert.ToUInt32(text);
                }
                else if (localname.Equals("ID2"))
                {
                    ext_data_entries.ID2 = XmlConvert.ToUInt32(text);
                }
                else
                    continue;
            }
            return ext_data_entries;
        }

        /// <summary>
        /// Collects ext_data_entry elements under Loop_ext_data_entries and data_block elements
        /// under Loop_data_block, in document order. Several loops of the same kind append to one
        /// list.
        /// </summary>
        private ExtensionData getBlockExtensionData(XmlNode pNode)
        {
            ExtensionData retvalue = null;
            int i;
            XmlNodeList nodeList = pNode.ChildNodes;
            retvalue = new ExtensionData();
            String localname;
            XmlNode node;
            for (i = 0; i < nodeList.Count; i++)
            {
                node = nodeList.Item(i);
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = nodeList.Item(i).LocalName;
                int j;
                if (localname.Equals("Loop_ext_data_entries"))
                {
                    XmlNodeList nodeList1 = node.ChildNodes;
                    for (j = 0; j < nodeList1.Count; j++)
                    {
                        XmlNode node1 = nodeList1.Item(j);
                        if (node1.NodeType != XmlNodeType.Element)
                            continue;
                        String localname1 = node1.LocalName;
                        if (localname1.Equals("ext_data_entry"))
                        {
                            // Each list is created only when its first entry is found. If the
                            // field starts out null, it therefore stays null rather than becoming
                            // empty when there are no entries, and consumers must allow for that.
                            if (retvalue.ext_data_entries == null)
                            {
                                retvalue.ext_data_entries = new System.Collections.Generic.List<Ext_data_entries>();
                            }
                            retvalue.ext_data_entries.Add(getBlockExtdataentries(node1));
                        }
                        else { continue; }
                    }
                }
                else if (localname.Equals("Loop_data_block"))
                {
                    XmlNodeList nodeList2 = node.ChildNodes;
                    for (j = 0; j < nodeList2.Count; j++)
                    {
                        XmlNode node2 = nodeList2.Item(j);
                        if (node2.NodeType != XmlNodeType.Element)
                            continue;
                        String localname2 = node2.LocalName;
                        if (localname2.Equals("data_block"))
                        {
                            if (retvalue.data_block == null)
                            {
                                retvalue.data_block = new System.Collections.Generic.List<data_block>();
                            }
                            // Each data_block child is parsed by getData_Block and appended.
                            retvalue.data_block.Add(getData_Block(node2));
                        }
                        else { continue; }
                    }
                }
                else { continue; }
            }
            return retvalue;
        }

        /// <summary>
        /// A data_block only carries ProgramInfo_SS. When several are present the last one wins,
        /// and with none the field is left as constructed.
        /// </summary>
        private data_block getData_Block(XmlNode pNode)
        {
            int i;
            XmlNodeList nodeList = pNode.ChildNodes;
            data_block data_blocks = new data_block();
            String localname;
            XmlNode node;
            for (i = 0; i < nodeList.Count; i++)
            {
                node = nodeList.Item(i);
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = nodeList.Item(i).LocalName;
                if (localname.Equals("ProgramInfo_SS"))
                {
                    data_blocks.ProgramInfo_SS = getBlockProgramInfo_SS(node);
                }
                else { continue; }
            }
            return data_blocks;
        }

        /// <summary>
        /// Flattens every streams_in_ps found under Loop_program_sequences, program_sequences and
        /// Loop_stream_in_ps into a single StreamInfo list, so which program sequence a stream came
        /// from is not kept. getBlockStreamsInPS returns null for a stream without
        /// stream_coding_type, and such a null is added to the list as is.
        /// </summary>
        private ProgramInfo_SS getBlockProgramInfo_SS(XmlNode pNode)
        {
            int i;
            XmlNodeList nodeList = pNode.ChildNodes;
            ProgramInfo_SS programInfo_SSs = new ProgramInfo_SS();

            String localname;
            XmlNode node;
            for (i = 0; i < nodeList.Count; i++)
            {
                node = nodeList.Item(i);
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = nodeList.Item(i).LocalName;
                int j;
                if (localname.Equals("Loop_program_sequences"))
                {
                    XmlNodeList nodeList1 = node.ChildNodes;
                    for (j = 0; j < nodeList1.Count; j++)
                    {
                        XmlNode node1 = nodeList1.Item(j);
                        if (node1.NodeType != XmlNodeType.Element)
                            continue;
                        String localname1 = node1.LocalName;
                        if (localname1.Equals("program_sequences"))
                        {
                            XmlNodeList nodeList2 = node1.ChildNodes;
                            int k;
                            for (k = 0; k < nodeList2.Count; k++)
                            {
                                XmlNode node2 = nodeList2.Item(k);
                                if (node2.NodeType != XmlNodeType.Element)
                                    continue;
                                String localname2 = node2.LocalName;
                                if (localname2.Equals("Loop_stream_in_ps"))
                                {
                                    XmlNodeList nodeList3 = node2.ChildNodes;
                                    int l;
                                    for (l = 0; l < nodeList3.Count; l++)
                                    {
                                        XmlNode node3 = nodeList3.Item(l);
                                        if (node3.NodeType != XmlNodeType.Element)
                                            continue;
                                        String localname3 = node3.LocalName;
                                        if (localname3.Equals("streams_in_ps"))
                                        {
                                            // The list is created lazily on the first stream, so a
                                            // block without streams leaves StreamInfo as
                                            // constructed.
                                            if (programInfo_SSs.StreamInfo == null)
                                            {
                                                programInfo_SSs.StreamInfo = new System.Collections.Generic.List<StreamsInPS>();
                                            }
                                            programInfo_SSs.StreamInfo.Add(getBlockStreamsInPS(node3));
                                        }
                                        else { continue; }
                                    }
                                }
                                else { continue; }
                            }
                        }
                        else { continue; }
                    }
                }
                else { continue; }
            }
            return programInfo_SSs;
        }

        /// <summary>
        /// Returns the first copy_permission_indicator child parsed as a decimal byte (0..255).
        /// When no such child exists, it falls back to the project's TS process value, the same
        /// default getBlockCLPI applies.
        /// </summary>
        private byte getBlockTpExtraHeaderCopyPermission(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            byte value = 0;
            string tmp = null;
            bool found = false;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("copy_permission_indicator"))
                {
                    found = true;
                    value = XmlConvert.ToByte(nodeList.Item(i).InnerText);
                    break;
                }
            }
            if(!found){
                value=project_data.transaction.tsProcess.copyPermissionIndicator;
            }

            return value;
        }

        /// <summary>
        /// Builds an HdmvTsDescriptor from an optional BD_system_use_descriptor and an optional
        /// HDMV_copy_control_descriptor child. A missing child leaves its field as constructed, and
        /// other children are ignored.
        /// </summary>
        private HdmvTsDescriptor getBlockHdmvTSDescriptor(XmlNode pNode)
        {


            HdmvTsDescriptor retvalue = null;
            string tmp = null;

            retvalue = new HdmvTsDescriptor();
            XmlNodeList nodeList = pNode.ChildNodes;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("BD_system_use_descriptor"))
                {
                    retvalue.systemUseDescriptor = getBlockSystemUseDescriptor(nodeList.Item(i));
                }
                else if (tmp.Equals("HDMV_copy_control_descriptor"))
                {
                    retvalue.copyControlDescriptor = getBlockCopyCtrlDescriptor(nodeList.Item(i));
                }

            }
            return retvalue;
        }


        /// <summary>
        /// Reads the private_data_byte1 and private_data_byte2 sub-blocks; if either appears more
        /// than once, the later one overwrites the earlier.
        /// </summary>
        private HdmvCopyControlDescriptor getBlockCopyCtrlDescriptor(XmlNode pNode)
        {
            HdmvCopyControlDescriptor retvalue = null;
            string tmp = null;

            retvalue = new HdmvCopyControlDescriptor();
            XmlNodeList nodeList = pNode.ChildNodes;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("private_data_byte1"))
                {
                    retvalue.privateDataByte1 = getBlockPrivateDataByte1(nodeList.Item(i));

                }
                else if (tmp.Equals("private_data_byte2"))
                {
                    retvalue.privateDataByte2 = getBlockPrivateDataByte2(nodeList.Item(i));
                }
            }

            return retvalue;
        }

        /// <summary>
        /// Parses each known field as a hexadecimal byte with Convert.ToByte(text, 16): 1F becomes
        /// 31, FF becomes 255, and 100 overflows. The checks are separate ifs rather than else-ifs,
        /// which makes no difference because a local name can match at most one of them.
        /// </summary>
        private private_data_byte1 getBlockPrivateDataByte1(XmlNode pNode)
        {
            private_data_byte1 pdb1 = null;
            int i;
            String text;
            String localname;
            pdb1 = new private_data_byte1();
            XmlNodeList nodeList = pNode.ChildNodes;
            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = nodeList.Item(i).LocalName;
                text = nodeList.Item(i).InnerText;
                if (localname.Equals("Reserved"))
                {

                    pdb1.Reserved = Convert.ToByte(text, 16);
                }
                if (localname.Equals("RetentionMoveMode"))
                {
                    pdb1.RetentionMoveMode = Convert.ToByte(text, 16);
                }
                if (localname.Equals("RetentionState"))
                {
                    pdb1.RetentionState = Convert.ToByte(text, 16);
                }
                if (localname.Equals("EPN"))
                {
                    pdb1.EPN = Convert.ToByte(text, 16);
                }
                if (localname.Equals("CCI"))
                {
                    pdb1.CCI = Convert.ToByte(text, 16);
                }
            }
            return pdb1;
        }

        /// <summary>
        /// Applies the same hexadecimal parsing to the three fields of the second byte, so 0A gives
        /// 10.
        /// </summary>
        private private_data_byte2 getBlockPrivateDataByte2(XmlNode pNode)
        {
            private_data_byte2 pdb2 = null;
            int i;
            XmlNodeList nodeList = pNode.ChildNodes;
            pdb2 = new private_data_byte2();
            String text;
            String localname;
            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = nodeList.Item(i).LocalName;
                text = nodeList.Item(i).InnerText;
                if (localname.Equals("Reserved2"))
                {
                    pdb2.Reserved2 = Convert.ToByte(text, 16);
                }
                if (localname.Equals("ImageConstraintToken"))
                {
                    pdb2.ImageConstraintToken = Convert.ToByte(text, 16);
                }
                if (localname.Equals("APS"))
                {
                    pdb2.APS = Convert.ToByte(text, 16);
                }
            }
            return pdb2;
        }

        /// <summary>
        /// Concatenates the hex text of every private_data_bytes child into one byte array, taking
        /// two characters per byte. For example, 0A1B yields 0x0A and 0x1B, and a further element
        /// holding FF appends 0xFF. With no such child the array is empty, not null.
        /// </summary>
        private BDSystemUseDescriptor getBlockSystemUseDescriptor(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            ArrayList arr = new ArrayList();
            string hexstr = null;
            string tmp = null;
            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("private_data_bytes"))
                {
                    hexstr = nodeList.Item(i).InnerText;
                    for (int j = 0; j < hexstr.Length; j += 2)
                    {
                        string tmp1 = hexstr.Substring(j, 2);
                        arr.Add(System.Convert.ToByte(tmp1, 16));
                    }
                }
            }
            BDSystemUseDescriptor retvalue = new BDSystemUseDescriptor();
            retvalue.PrivateDataBytes = (arr.ToArray(typeof(byte)) as byte[]);
            return retvalue;
        }

        /// <summary>
        /// Maps each of five boolean elements onto a FLAG_PARAM. Following XmlConvert.ToBoolean,
        /// true or 1 gives ENABLE and false or 0 gives DISABLE, while any other text throws. A flag
        /// whose element is absent keeps the value a new MuxOptionFlags starts with.
        /// </summary>
        private MuxOptionFlags getBlockMuxOption(XmlNode pNode)
        {
            MuxOptionFlags retvalue = null;
            XmlNodeList nodeList = pNode.ChildNodes;
            int i = 0;
            string tmp = null;

            retvalue = new MuxOptionFlags();

            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("RECOMMEND_IG_PTS_AT_ERROR"))
                {
                    if (XmlConvert.ToBoolean(nodeList.Item(i).InnerText))
                    {
                        retvalue.MO_RecommendIGPTS = FLAG_PARAM.ENABLE;
                    }
                    else
                    {
                        retvalue.MO_RecommendIGPTS = FLAG_PARAM.DISABLE;
                    }
                }
                if (tmp.Equals("VIDEO_PRECEDE_IGPG_WITH_SAME_PTS_AT_START"))
                {
                    if (XmlConvert.ToBoolean(nodeList.Item(i).InnerText))
                    {
                        retvalue.MO_VideoPrecedeIGPGAtStart = FLAG_PARAM.ENABLE;
                    }
                    else
                    {
                        retvalue.MO_VideoPrecedeIGPGAtStart = FLAG_PARAM.DISABLE;
                    }
                }
                if (tmp.Equals("VIDEO_PRECEDE_IGPG_WITH_SAME_PTS_AT_ALL"))
                {
                    if (XmlConvert.ToBoolean(nodeList.Item(i).InnerText))
                    {
                        retvalue.MO_VideoPrecedeIGPGAtAll = FLAG_PARAM.ENABLE;
                    }
                    else
                    {
                        retvalue.MO_VideoPrecedeIGPGAtAll = FLAG_PARAM.DISABLE;
                    }
                }
                if (tmp.Equals("KEEP_SAME_ANGLE_EXTENT_SIZE"))
                {
                    if (XmlConvert.ToBoolean(nodeList.Item(i).InnerText))
                    {
                        retvalue.MO_SameAngleExtentSize = FLAG_PARAM.ENABLE;
                    }
                    else
                    {
                        retvalue.MO_SameAngleExtentSize = FLAG_PARAM.DISABLE;
                    }
                }
                if (tmp.Equals("LOCATED_ON_LOCAL_STORAGE"))
                {
                    if (XmlConvert.ToBoolean(nodeList.Item(i).InnerText))
                    {
                        retvalue.MO_LocatedOnLocalStorage = FLAG_PARAM.ENABLE;
                    }
                    else
                    {
                        retvalue.MO_LocatedOnLocalStorage = FLAG_PARAM.DISABLE;
                    }
                }
            }
            return retvalue;

        }

        /// <summary>
        /// Stores the streams of each program_sequences element under Loop_program_sequences into
        /// pCLPI.programInfo. With several program_sequences, each assignment overwrites the
        /// previous one, so only the last survives. number_of_program_sequences is skipped, and
        /// without any program_sequences programInfo is left unchanged.
        /// </summary>
        private void setBlockProgramInfo(CLPI pCLPI, XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            int i = 0;
            string tmp = null;

            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("number_of_program_sequences"))
                {
                    continue;
                }
                else if (tmp.Equals("Loop_program_sequences"))
                {
                    XmlNodeList prgList = nodeList.Item(i).ChildNodes;
                    int j = 0;
                    for (j = 0; j < prgList.Count; j++)
                    {
                        if (prgList.Item(j).NodeType != XmlNodeType.Element)
                            continue;

                        tmp = prgList.Item(j).LocalName;
                        if (tmp.Equals("program_sequences"))
                        {
                            pCLPI.programInfo = getBlockProgramSequences(prgList.Item(j));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Builds one stream entry. stream_PID is kept as text, and the first stream_coding_type
        /// inside StreamCodingInfo or StreamCodingInfo_SS selects the info object through
        /// getBlockCodingInfo. The method returns as soon as that type is handled, so stream_PID
        /// must come before the coding-info element to be captured, and later siblings are never
        /// read. Returns null when no stream_coding_type is found.
        /// </summary>
        private StreamsInPS getBlockStreamsInPS(XmlNode pNode)
        {
            StreamsInPS retvalue = null;
            XmlNodeList nodeList = pNode.ChildNodes;
            int i = 0;
            string tmp = null;
            retvalue = new StreamsInPS();
            XmlNodeList csList;
            int j = 0;

            for (i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("stream_PID"))
                {
                    retvalue.StreamPID = nodeList.Item(i).InnerText;
                }
                else if (tmp.Equals("StreamCodingInfo") ||
                    tmp.Equals("StreamCodingInfo_SS"))
                {
                    // StreamCodingInfo, StreamCodingInfo_SSはどっちもいける
                    // どうせ処理は一緒だから↓でOK。
                    csList = nodeList.Item(i).ChildNodes;
                    for (j = 0; j < csList.Count; j++)
                    {
                        if (csList.Item(j).NodeType != XmlNodeType.Element)
                            continue;

                        tmp = csList.Item(j).LocalName;
                        if (tmp.Equals("stream_coding_type"))
                        {
                            // stream_coding_type is read as hexadecimal text, so 1B becomes 0x1B
                            // and 02 becomes 0x02 before the cast to StreamCodingType.
                            StreamCodingType type = (StreamCodingType)Convert.ToByte(csList.Item(j).InnerText, 16);
                            retvalue.StreamCodingInfo = getBlockCodingInfo(csList, type);

                            // The caption check covers only the MPEG-2, AVC and VC-1 coding types;
                            // the MVC type is not part of it.
                            if (retvalue.StreamCodingInfo.Type == StreamCodingType.Mpeg2Video ||
                                retvalue.StreamCodingInfo.Type == StreamCodingType.Mpeg4AVCVideo ||
                                retvalue.StreamCodingInfo.Type == StreamCodingType.VC1Video)
                            {
                                VideoInfo vInfo = retvalue.StreamCodingInfo.pInfo as VideoInfo;
                                // StreamPID text is parsed as decimal, so a caption-enabled video
                                // passes only with the PID text 4113 (0x1011). A PID that was
                                // never set reads as 0 and is rejected, while the text 0x1011
                                // itself fails to parse.
                                if (vInfo.bCc_Flag == true && System.Convert.ToUInt16(retvalue.StreamPID) != 0x1011)
                                {
                                    ThrowMuxErr(MuxStatusCode.MuxErr_ParseInvalidCLPIName, "CaptionService is primary video only");
                                }
                            }
                            return retvalue;
                        }
                        else
                            continue;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Parses AVCVideoDescriptor children strictly: every element name must be one of the eight
        /// listed, or MuxErr_ParseDescriptorUnknownElement is raised with that name. Numeric fields
        /// are decimal bytes, and flags follow the XmlConvert boolean rules.
        /// </summary>
        private AVCVideoDescriptor getBlockAVCVideoDescriptor(XmlNodeList pList)
        {
            AVCVideoDescriptor avcVideoDescStc = null;
            string localname = null;
            avcVideoDescStc = new AVCVideoDescriptor();
            try
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList.Item(i).NodeType != XmlNodeType.Element)
                        continue;
                    localname = pList.Item(i).LocalName;
                    if (localname.Equals("profile_idc"))
                    {
                        avcVideoDescStc.Profile_idc = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("level_idc"))
                    {
                        avcVideoDescStc.Level_idc = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("constraint_set0_flag"))
                    {
                        avcVideoDescStc.Constraint_set0_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("constraint_set1_flag"))
                    {
                        avcVideoDescStc.Constraint_set1_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("constraint_set2_flag"))
                    {
                        avcVideoDescStc.Constraint_set2_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("AVC_compatible_flags"))
                    {
                        avcVideoDescStc.AVC_compatible_flags = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("AVC_still_present"))
                    {
                        avcVideoDescStc.AVC_still_present = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("AVC_24_hour_picture_flag"))
                    {
                        avcVideoDescStc.AVC_24_hour_picture_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else
                        ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorUnknownElement, localname);
                }
            }
            catch (MuxApplicationException ex)
            {
                // Errors already raised as MuxApplicationException, including the unknown-element
                // report above, pass out unchanged so the general catch below does not rewrap them
                // as format errors.
                throw ex;
            }
            catch (Exception ex)
            {
                // Any other failure, such as 300 overflowing a byte or yes given as a boolean,
                // becomes MuxErr_ParseDescriptorInvalidFormat carrying the original message.
                ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorInvalidFormat, ex.Message);
            }
            return avcVideoDescStc;
        }

        /// <summary>
        /// Strict parser for AVCTimingAndHRDDescriptor, with the same unknown-element and error
        /// mapping as getBlockAVCVideoDescriptor.
        /// </summary>
        private AVCTimingAndHRDDescriptor getBlockAVCTimingAndHRDDescriptor(XmlNodeList pList)
        {
            AVCTimingAndHRDDescriptor avcTimingAndHrdDescStc = null;
            string localname = null;
            avcTimingAndHrdDescStc = new AVCTimingAndHRDDescriptor();
            try
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList.Item(i).NodeType != XmlNodeType.Element)
                        continue;
                    localname = pList.Item(i).LocalName;
                    if (localname.Equals("hrd_management_valid_flag"))
                    {
                        avcTimingAndHrdDescStc.Hrd_management_valid_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("picture_and_timing_info_preset"))
                    {
                        avcTimingAndHrdDescStc.Picture_and_timing_info_preset = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("_90kHz_flag"))
                    {
                        avcTimingAndHrdDescStc._90kHz_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("_N"))
                    {
                        // _N, _K and num_units_in_tick are read as Int32 and then cast, so text
                        // above 2147483647 overflows in XmlConvert and is reported as an invalid
                        // format even though the fields are unsigned.
                        avcTimingAndHrdDescStc._N = (UInt32)XmlConvert.ToInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("_K"))
                    {
                        avcTimingAndHrdDescStc._K = (UInt32)XmlConvert.ToInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("num_units_in_tick"))
                    {
                        avcTimingAndHrdDescStc.Num_units_in_tick = (UInt32)XmlConvert.ToInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("fixed_frame_rate_flag"))
                    {
                        avcTimingAndHrdDescStc.Fixed_frame_rate_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("temporal_poc_flag"))
                    {
                        avcTimingAndHrdDescStc.Temporal_poc_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("picture_to_display_conversion_flag"))
                    {
                        avcTimingAndHrdDescStc.Picture_to_display_conversion_flag = XmlConvert.ToBoolean(pList.Item(i).InnerText);
                    }
                    else
                        ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorUnknownElement, localname);
                }
            }
            catch (MuxApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorInvalidFormat, ex.Message);
            }
            return avcTimingAndHrdDescStc;
        }

        /// <summary>
        /// Strict parser for MVCExtensionDescriptor. Bit rates are read as UInt32, the view order
        /// indexes as Int32 cast to UInt32, and the last four fields as bytes, with the same error
        /// mapping as the other descriptor parsers.
        /// </summary>
        private MVCExtensionDescriptor getBlockMVCExtensionDescriptor(XmlNodeList pList)
        {
            MVCExtensionDescriptor MvcExtDescStc = null;
            string localname = null;
            MvcExtDescStc = new MVCExtensionDescriptor();
            try
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList.Item(i).NodeType != XmlNodeType.Element)
                        continue;
                    localname = pList.Item(i).LocalName;
                    if (localname.Equals("average_bit_rate"))
                    {
                        MvcExtDescStc.average_bit_rate = XmlConvert.ToUInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("maximum_bit_rate"))
                    {
                        MvcExtDescStc.maximum_bit_rate = XmlConvert.ToUInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("view_order_index_min"))
                    {
                        MvcExtDescStc.view_order_index_min = (UInt32)XmlConvert.ToInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("view_order_index_max"))
                    {
                        MvcExtDescStc.view_order_index_max = (UInt32)XmlConvert.ToInt32(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("temporal_id_start"))
                    {
                        MvcExtDescStc.temporal_id_start = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("temporal_id_end"))
                    {
                        MvcExtDescStc.temporal_id_end = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("no_sei_nal_unit_present"))
                    {
                        MvcExtDescStc.no_sei_nal_unit_present = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("no_prefix_nal_unit_present"))
                    {
                        MvcExtDescStc.no_prefix_nal_unit_present = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else
                        ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorUnknownElement, localname);
                }
            }
            catch (MuxApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorInvalidFormat, ex.Message);
            }
            return MvcExtDescStc;
        }

        /// <summary>
        /// Fills the VideoInfo created by getBlockCodingInfo from the Video_stream element. Format,
        /// frame rate and aspect ratio are decimal bytes and cc_flag is a boolean, while
        /// codec-specific fields come from setBlockCodingInfoSelectVideo. pInfo.pInfo must already
        /// hold a VideoInfo, and the caption descriptor is cleared first so that only one found in
        /// this stream counts.
        /// </summary>
        private void setBlockCodingInfoVideo(XmlNodeList pList, StreamCodingInfo pInfo)
        {
            VideoInfo vInfo = null;
            XmlNode cd;
            int j;
            String localname;
            XmlNodeList nodeList1;
            String localname1 = null;
            vInfo = pInfo.pInfo as VideoInfo;
            //静止画ストリームの場合でも値にNULLは入らないようにしておく
            vInfo.pCaptionServiceDescriptor = null;

            for (int i = 0; i < pList.Count; i++)
            {
                if (pList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                // CodingInfoのリストから読み込み
                localname1 = pList.Item(i).LocalName;
                // Only children of Video_stream are read; any other element in the coding-info
                // list is ignored.
                if (localname1.Equals("Video_stream"))
                {
                    nodeList1 = pList.Item(i).ChildNodes;
                    for (j = 0; j < nodeList1.Count; j++)
                    {
                        cd = nodeList1.Item(j);
                        if (nodeList1.Item(j).NodeType != XmlNodeType.Element)
                            continue;
                        // CodingInfoのリストから読み込み
                        localname = cd.LocalName;
                        if (localname.Equals("video_format"))
                        {
                            vInfo.VideoFormat = XmlConvert.ToByte(cd.InnerText);
                        }
                        else if (localname.Equals("frame_rate"))
                        {
                            vInfo.FrameRate = XmlConvert.ToByte(cd.InnerText);
                        }
                        else if (localname.Equals("aspect_ratio"))
                        {
                            vInfo.AspectRatio = XmlConvert.ToByte(cd.InnerText);
                        }
                        else if (localname.Equals("cc_flag"))
                        {
                            vInfo.bCc_Flag = XmlConvert.ToBoolean(cd.InnerText);
                        }
                        else if (localname.Equals("Select_Video_stream"))
                        {
                            setBlockCodingInfoSelectVideo(cd.ChildNodes, vInfo);

                            // This check runs when Select_Video_stream is reached and uses the
                            // cc_flag read so far, so cc_flag must come earlier in the XML. With
                            // cc_flag true a CaptionServiceDescriptor is required, and with
                            // cc_flag false one is forbidden.
                            if (vInfo.pCaptionServiceDescriptor == null && vInfo.bCc_Flag)
                            {
                                ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <cc_flag> is  true and <CaptionServiceDescriptor> not exists");
                            }
                            else if (vInfo.pCaptionServiceDescriptor != null && vInfo.bCc_Flag == false)
                            {
                                ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <cc_flag> is  false and <CaptionServiceDescriptor>  exists");
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Variant for the MVC dependent view, where the same fields sit directly in the
        /// coding-info list without a Video_stream wrapper. The checks and the ordering rule for
        /// cc_flag are those of setBlockCodingInfoVideo.
        /// </summary>
        private void setBlockCodingInfoVideo_MVC_Dep(XmlNodeList pList, StreamCodingInfo pInfo)
        {

            VideoInfo vInfo = null;
            String localname;
            XmlNode node;
            vInfo = pInfo.pInfo as VideoInfo;
            //静止画ストリームの場合でも値にNULLは入らないようにしておく
            vInfo.pCaptionServiceDescriptor = null;

            for (int i = 0; i < pList.Count; i++)
            {
                if (pList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                // CodingInfoのリストから読み込み
                localname = pList.Item(i).LocalName;
                node = pList.Item(i);

                if (localname.Equals("video_format"))
                {
                    vInfo.VideoFormat = XmlConvert.ToByte(node.InnerText);
                }
                else if (localname.Equals("frame_rate"))
                {
                    vInfo.FrameRate = XmlConvert.ToByte(node.InnerText);
                }
                else if (localname.Equals("aspect_ratio"))
                {
                    vInfo.AspectRatio = XmlConvert.ToByte(node.InnerText);
                }
                else if (localname.Equals("cc_flag"))
                {
                    vInfo.bCc_Flag = XmlConvert.ToBoolean(node.InnerText);
                }
                else if (localname.Equals("Select_Video_stream"))
                {
                    setBlockCodingInfoSelectVideo(node.ChildNodes, vInfo);

                    // As in setBlockCodingInfoVideo, cc_flag must precede Select_Video_stream for
                    // this comparison to see it.
                    if (vInfo.pCaptionServiceDescriptor == null && vInfo.bCc_Flag)
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <cc_flag> is  true and <CaptionServiceDescriptor> not exists");
                    }
                    else if (vInfo.pCaptionServiceDescriptor != null && vInfo.bCc_Flag == false)
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <cc_flag> is  false and <CaptionServiceDescriptor>  exists");
                    }
                }
            }
        }

        /// <summary>
        /// Reads the codec-specific block and requires pVInfo's exact runtime type to match it.
        /// Because GetType().Equals is used, a subclass of the expected type is rejected too. Each
        /// block may set a CaptionServiceDescriptor, which the caller then checks against cc_flag.
        /// MVC dependent views arrive here as VideoInfoAVC, so their block is MPEG4_video_stream.
        /// </summary>
        private void setBlockCodingInfoSelectVideo(XmlNodeList pList, VideoInfo pVInfo)
        {
            String text = null;

            for (int j = 0; j < pList.Count; j++)
            {
                if (pList.Item(j).NodeType != XmlNodeType.Element)
                    continue;
                text = pList.Item(j).LocalName;
                if (text.Equals("MPEG2_video_stream"))
                {
                    // An MPEG-2 block is accepted only when the coding type created a
                    // VideoInfoMpeg2.
                    if (!pVInfo.GetType().Equals(typeof(VideoInfoMpeg2)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is  0x02(Mpeg2Video) and <MPEG2_video_stream> not exists");
                    }
                    VideoInfoMpeg2 vInfo = pVInfo as VideoInfoMpeg2;
                    XmlNodeList nodeList1 = pList.Item(j).ChildNodes;
                    int k;
                    for (k = 0; k < nodeList1.Count; k++)
                    {
                        XmlNode cd1 = nodeList1.Item(k);
                        if (cd1.NodeType != XmlNodeType.Element)
                            continue;
                        text = cd1.LocalName;
                        if (text.Equals("profile_and_level_indicator"))
                        {
                            vInfo.ProfileAndLevel = XmlConvert.ToByte(cd1.InnerText);
                        }
                        else if (text.Equals("CaptionServiceDescriptor"))
                        {
                            vInfo.pCaptionServiceDescriptor = getBlockCaptionServiceDescriptor(cd1.ChildNodes);
                        }
                    }
                }
                else if (text.Equals("MPEG4_video_stream"))
                {
                    // An MPEG4_video_stream block needs a VideoInfoAVC, which both the AVC and MVC
                    // coding types create.
                    if (!pVInfo.GetType().Equals(typeof(VideoInfoAVC)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is  0x1B(AVCVideo) and <AVC_video_stream> not exists");
                    }

                    VideoInfoAVC vInfo = pVInfo as VideoInfoAVC;
                    XmlNodeList nodeList1 = pList.Item(j).ChildNodes;
                    int k;
                    for (k = 0; k < nodeList1.Count; k++)
                    {
                        XmlNode cd1 = nodeList1.Item(k);
                        if (cd1.NodeType != XmlNodeType.Element)
                            continue;
                        text = cd1.LocalName;
                        if (text.Equals("profile_idc"))
                        {
                            vInfo.Profile_idc = XmlConvert.ToByte(cd1.InnerText);
                        }
                        else if (text.Equals("level_idc"))
                        {
                            vInfo.Level_idc = XmlConvert.ToByte(cd1.InnerText);
                        }
                        else if (text.Equals("frame_mbs_only_flag"))
                        {
                            vInfo.bFrame_mbs_only_flag = XmlConvert.ToBoolean(cd1.InnerText);
                        }
                        else if (text.Equals("long_GOP"))
                        {
                            vInfo.bLong_GOP = XmlConvert.ToBoolean(cd1.InnerText);
                        }
                        else if (text.Equals("CaptionServiceDescriptor"))
                        {
                            vInfo.pCaptionServiceDescriptor = getBlockCaptionServiceDescriptor(cd1.ChildNodes);
                        }
                        else if (text.Equals("AVCVideoDescriptor"))
                        {
                            // The three AVC descriptors go to the strict parsers, so an unknown
                            // element inside them is an error, whereas unknown children at this
                            // level are skipped.
                            vInfo.pAVCVideoDescriptor = getBlockAVCVideoDescriptor(cd1.ChildNodes);
                        }
                        else if (text.Equals("AVCTimingAndHRDDescriptor"))
                        {
                            vInfo.pAVCTimingAndHRDDescriptor = getBlockAVCTimingAndHRDDescriptor(cd1.ChildNodes);
                        }
                        else if (text.Equals("MVCExtensionDescriptor"))
                        {
                            vInfo.pMVCExtensionDescriptor = getBlockMVCExtensionDescriptor(cd1.ChildNodes);
                        }
                    }
                }
                if (text.Equals("VC-1_video_stream"))
                {
                    // A VC-1_video_stream block requires a VideoInfoVC1.
                    if (!pVInfo.GetType().Equals(typeof(VideoInfoVC1)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is  0xEA(VC1Video) and <VC1_video_stream> not exists");
                    }
                    VideoInfoVC1 vInfo = pVInfo as VideoInfoVC1;
                    XmlNodeList xnode = pList.Item(j).ChildNodes;
                    for (int k = 0; k < xnode.Count; k++)
                    {
                        XmlNode cd1 = xnode.Item(k);
                        if (cd1.NodeType != XmlNodeType.Element)
                            continue;
                        text = cd1.LocalName;
                        if (text.Equals("profile"))
                        {
                            vInfo.Profile = XmlConvert.ToByte(cd1.InnerText);
                        }
                        else if (text.Equals("level"))
                        {
                            vInfo.Level = XmlConvert.ToByte(cd1.InnerText);
                        }
                        else if (text.Equals("long_EPS"))
                        {
                            // long_EPS is stored as 1 for true and 0 for false.
                            vInfo.Long_EPS = XmlConvert.ToBoolean(cd1.InnerText) ? (byte)1 : (byte)0;
                        }
                        else if (text.Equals("CaptionServiceDescriptor"))
                        {
                            vInfo.pCaptionServiceDescriptor = getBlockCaptionServiceDescriptor(cd1.ChildNodes);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the AudioInfo created by getBlockCodingInfo from Audio_stream. Presentation type
        /// and sampling frequency are decimal bytes and the language code is raw text, while codec
        /// fields come from setBlockCodingInfoSelectAudio. pInfo.pInfo must already hold an
        /// AudioInfo.
        /// </summary>
        private void setBlockCodingInfoAudio(XmlNodeList pList, StreamCodingInfo pInfo)
        {
            var audioInfo = pInfo.pInfo as AudioInfo;
            string localname = null;

            for (int i = 0; i < pList.Count; i++)
            {
                if (pList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                localname = pList.Item(i).LocalName;
                if (localname.Equals("Audio_stream"))
                {
                    var nodeList1 = pList.Item(i).ChildNodes;
                    for (int j = 0; j < nodeList1.Count; j++)
                    {
                        if (nodeList1.Item(j).NodeType != XmlNodeType.Element)
                            continue;
                        localname = nodeList1.Item(j).LocalName;
                        XmlNode node = nodeList1.Item(j);
                        if (localname.Equals("audio_presentation_type"))
                        {
                            audioInfo.audio_presentation_type = XmlConvert.ToByte(node.InnerText);
                        }
                        else if (localname.Equals("audio_language_code"))
                        {
                            audioInfo.audio_language_code = nodeList1.Item(j).InnerText;
                        }
                        else if (localname.Equals("sampling_frequency"))
                        {
                            audioInfo.sampling_frequency = XmlConvert.ToByte(node.InnerText);
                        }
                        else if (localname.Equals("Select_Audio_stream"))
                        {
                            setBlockCodingInfoSelectAudio(node.ChildNodes, audioInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads LPCM_audio, AC3_audio or DTS_audio, each accepted only when pAInfo's exact type
        /// matches. AC3_audio also serves TrueHD and E-AC3, since getBlockCodingInfo gives those
        /// types an AudioInfoAC3. Children are matched by local name without a node-type filter;
        /// text nodes are named #text, so they match nothing.
        /// </summary>
        private void setBlockCodingInfoSelectAudio(XmlNodeList pList, AudioInfo pAInfo)
        {
            XmlNodeList nodeList1;
            String localname1 = null;
            for (int j = 0; j < pList.Count; j++)
            {
                if (pList.Item(j).NodeType != XmlNodeType.Element)
                    continue;
                localname1 = pList.Item(j).LocalName;
                if (localname1.Equals("LPCM_audio"))
                {
                    // An LPCM block is accepted only when the coding type created an
                    // AudioInfoLPCM.
                    if (!pAInfo.GetType().Equals(typeof(AudioInfoLPCM)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is not (LPCM) and <LPCM_audio> exists");
                    }
                    AudioInfoLPCM aInfo = pAInfo as AudioInfoLPCM;
                    nodeList1 = pList.Item(j).ChildNodes;
                    for (int k = 0; k < nodeList1.Count; k++)
                    {
                        localname1 = nodeList1.Item(k).LocalName;
                        if (localname1.Equals("channel_assignment"))
                        {
                            aInfo.channel_assignment = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("audio_language_code"))
                        {
                            // Inside LPCM_audio, audio_language_code is parsed as a numeric byte,
                            // unlike the text code read at the Audio_stream level.
                            aInfo.audio_language_code = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("bits_per_sample"))
                        {
                            aInfo.bits_per_sample = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                    }
                }
                else if (localname1.Equals("AC3_audio"))
                {
                    // An AC3_audio block needs an AudioInfoAC3, which the AC3, TrueHD and E-AC3
                    // coding types all create.
                    if (!pAInfo.GetType().Equals(typeof(AudioInfoAC3)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is not (AC3) and <AC3_audio> exists");
                    }

                    AudioInfoAC3 aInfo = pAInfo as AudioInfoAC3;
                    nodeList1 = pList.Item(j).ChildNodes;
                    for (int k = 0; k < nodeList1.Count; k++)
                    {
                        localname1 = nodeList1.Item(k).LocalName;
                        if (localname1.Equals("ac3_stream_type"))
                        {
                            // ac3_stream_type is converted by name, and unrecognised text falls
                            // back to AC3.
                            aInfo.ac3Type = ConvStringToAc3StreamType(nodeList1.Item(k).InnerText);
                        }
                        if (localname1.Equals("bit_rate_code"))
                        {
                            aInfo.bit_rate_code = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("bsid"))
                        {
                            aInfo.bsid = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("bsmod"))
                        {
                            aInfo.bsmod = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("dsurmod"))
                        {
                            aInfo.dsurmod = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("num_channels"))
                        {
                            // The num_channels text is stored in the acmod field.
                            aInfo.acmod = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("full_svc"))
                        {
                            aInfo.full_svc = XmlConvert.ToBoolean(nodeList1.Item(k).InnerText) ? (byte)1 : (byte)0;
                        }
                        else if (localname1.Equals("langcod"))
                        {
                            aInfo.langcod = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("langcod2"))
                        {
                            aInfo.langcod2 = XmlConvert.ToByte(nodeList1.Item(k).InnerText);
                        }
                        else if (localname1.Equals("mlp_sampling_rate"))
                        {
                            // Sampling-rate text is matched by name, and unrecognised values fall
                            // back to MLP_48K.
                            aInfo.mlpSampleingRate = ConvStringToMlpSampleingRate(nodeList1.Item(k).InnerText);
                        }
                    }
                }
                else if (localname1.Equals("DTS_audio"))
                {
                    // A DTS_audio block needs an AudioInfoDTS, which all three DTS coding types
                    // create.
                    if (!pAInfo.GetType().Equals(typeof(AudioInfoDTS)))
                    {
                        ThrowMuxErr(MuxStatusCode.MUXPERR_CLIPBUS_CODINGINFO_NG, "The <stream_coding_type> is  not (DTS) and <DTS_audio> exists");
                    }

                    AudioInfoDTS aInfo = pAInfo as AudioInfoDTS;
                    nodeList1 = pList.Item(j).ChildNodes;
                    for (int k = 0; k < nodeList1.Count; k++)
                    {
                        localname1 = nodeList1.Item(k).LocalName;
                        if (localname1.Equals("dts_stream_type"))
                        {
                            aInfo.dtsType = ConvStringToDtsStreamType(nodeList1.Item(k).InnerText);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads a CaptionServiceDescriptor leniently, ignoring unknown children. language stays as
        /// text, captionServiceNumber is a decimal byte, and the four boolean flags are stored as 1
        /// or 0. Conversion failures become MuxErr_ParseDescriptorInvalidFormat, as in the strict
        /// parsers.
        /// </summary>
        private CaptionServiceDescriptor getBlockCaptionServiceDescriptor(XmlNodeList pList)
        {
            CaptionServiceDescriptor capServsDescStc = null;
            string localname = null;
            capServsDescStc = new CaptionServiceDescriptor();
            try
            {
                for (int i = 0; i < pList.Count; i++)
                {
                    if (pList.Item(i).NodeType != XmlNodeType.Element)
                        continue;
                    localname = pList.Item(i).LocalName;
                    if (localname.Equals("language"))
                    {
                        capServsDescStc.Language = pList.Item(i).InnerText;
                    }
                    else if (localname.Equals("ccType"))
                    {
                        capServsDescStc.CcType = XmlConvert.ToBoolean(pList.Item(i).InnerText) ? (byte)1 : (byte)0;
                    }
                    else if (localname.Equals("line21Field"))
                    {
                        capServsDescStc.Line21Field = XmlConvert.ToBoolean(pList.Item(i).InnerText) ? (byte)1 : (byte)0;
                    }
                    else if (localname.Equals("captionServiceNumber"))
                    {
                        capServsDescStc.CaptionServiceNo = XmlConvert.ToByte(pList.Item(i).InnerText);
                    }
                    else if (localname.Equals("easyReader"))
                    {
                        capServsDescStc.EasyReader = XmlConvert.ToBoolean(pList.Item(i).InnerText) ? (byte)1 : (byte)0;
                    }
                    else if (localname.Equals("wideAspectRatio"))
                    {
                        capServsDescStc.WideAspectRatio = XmlConvert.ToBoolean(pList.Item(i).InnerText) ? (byte)1 : (byte)0;
                    }
                }
            }
            catch (MuxApplicationException ex)
            {
                throw ex;
            }
            catch (Exception ex)
            {
                ThrowMuxErr(MuxStatusCode.MuxErr_ParseDescriptorInvalidFormat, ex.Message);
            }
            return capServsDescStc;
        }

        /// <summary>
        /// Walks coding_info and Presentation_graphcics down to their element children but assigns
        /// nothing from them. The returned object therefore holds only what its constructor sets.
        /// </summary>
        private CodingInfoGSPresentation getBlockCodingInfoGSPresentation(XmlNodeList pList)
        {
            CodingInfoGSPresentation retvalue = new CodingInfoGSPresentation();
            string tmp = null;
            XmlNodeList psgList;
            int j = 0;

            for (int i = 0; i < pList.Count; i++)
            {
                if (pList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = pList.Item(i).LocalName;
                if (tmp.Equals("coding_info"))
                {
                    psgList = pList.Item(i).ChildNodes;
                    for (j = 0; j < psgList.Count; j++)
                    {
                        if (psgList.Item(j).NodeType != XmlNodeType.Element)
                            continue;
                        tmp = psgList.Item(j).LocalName;
                        if (tmp.Equals("Presentation_graphcics"))
                        {
                            XmlNodeList pctList = psgList.Item(j).ChildNodes;
                            int k;
                            for (k = 0; k < pctList.Count; k++)
                            {
                                if (pctList.Item(k).NodeType != XmlNodeType.Element)
                                    continue;
                                tmp = pctList.Item(k).LocalName;
                            }
                        }
                    }
                }
            }
            return retvalue;
        }

        /// <summary>
        /// Same walk for coding_info and Interactivity_graphcics; the returned object holds only
        /// what its constructor sets.
        /// </summary>
        private CodingInfoGSInteractive getBlockCodingInfoGSInteractive(XmlNodeList pList)
        {
            CodingInfoGSInteractive retvalue = new CodingInfoGSInteractive();
            string tmp = null;
            XmlNodeList igsList;
            int j = 0;
            for (int i = 0; i < pList.Count; i++)
            {
                if (pList.Item(i).NodeType != XmlNodeType.Element)
                    continue;
                tmp = pList.Item(i).LocalName;
                if (tmp.Equals("coding_info"))
                {
                    igsList = pList.Item(i).ChildNodes;
                    for (j = 0; j < igsList.Count; j++)
                    {
                        if (igsList.Item(j).NodeType != XmlNodeType.Element)
                            continue;
                        tmp = igsList.Item(j).LocalName;
                        if (tmp.Equals("Interactivity_graphcics"))
                        {
                            XmlNodeList igcList = igsList.Item(j).ChildNodes;
                            int k;
                            for (k = 0; k < igcList.Count; k++)
                            {
                                if (igcList.Item(k).NodeType != XmlNodeType.Element)
                                    continue;
                            }
                        }
                    }
                }
            }
            return retvalue;
        }
    
        // CLIP 記述子 XML を読む (XML がスキーマを指していれば検証する)
        public void LoadXml(string fileName)
        {
            // Schema problems reach ValidationCallBack while the document loads. clip is assigned
            // only after the whole tree has been parsed, so a failed parse keeps the previous
            // array, and a successful second call replaces it.
            XmlDocument doc = CProjectReader.LoadValidatedXml(fileName, new ValidationEventHandler(ValidationCallBack));
            clip = getBlockAllCLPIs(doc.DocumentElement);
        }

        /// <summary>
        /// Collects every streams_in_ps under each Loop_stream_in_ps of one program_sequences
        /// element into an array in document order. An entry is null when that stream has no
        /// stream_coding_type.
        /// </summary>
        private StreamsInPS[] getBlockProgramSequences(XmlNode pNode)
        {
            var nodeList = pNode.ChildNodes;
            ArrayList arr = new ArrayList();
            string tmp = null;

            for (int i = 0; i < nodeList.Count; i++)
            {
                if (nodeList.Item(i).NodeType != XmlNodeType.Element)
                    continue;

                tmp = nodeList.Item(i).LocalName;
                if (tmp.Equals("Loop_stream_in_ps"))
                {
                    XmlNodeList psList = nodeList.Item(i).ChildNodes;
                    for (int j = 0; j < psList.Count; j++)
                    {
                        if (psList.Item(j).NodeType != XmlNodeType.Element)
                            continue;

                        tmp = psList.Item(j).LocalName;
                        if (tmp.Equals("streams_in_ps"))
                            arr.Add(getBlockStreamsInPS(psList.Item(j)));
                    }
                }
            }
            return (arr.ToArray(typeof(StreamsInPS)) as StreamsInPS[]);
        }

        /// <summary>
        /// Creates the info object matching the coding type and lets the video, audio or graphics
        /// reader fill it. AC3, TrueHD and E-AC3 share AudioInfoAC3, and the three DTS types share
        /// AudioInfoDTS. MVC uses VideoInfoAVC but reads its fields without the Video_stream
        /// wrapper. For a type not listed, pInfo is never assigned here.
        /// </summary>
        private StreamCodingInfo getBlockCodingInfo(XmlNodeList pList, StreamCodingType type)
        {
            StreamCodingInfo retvalue = new StreamCodingInfo();
            // Type is set before the switch, so it reflects the XML value even when no info object
            // is created.
            retvalue.Type = type;

            switch (type)
            {
                case StreamCodingType.Mpeg2Video:
                    retvalue.pInfo = new VideoInfoMpeg2();
                    setBlockCodingInfoVideo(pList, retvalue);
                    break;
                case StreamCodingType.Mpeg4AVCVideo:
                    retvalue.pInfo = new VideoInfoAVC();
                    setBlockCodingInfoVideo(pList, retvalue);
                    break;
                case StreamCodingType.VC1Video:
                    retvalue.pInfo = new VideoInfoVC1();
                    setBlockCodingInfoVideo(pList, retvalue);
                    break;
                case StreamCodingType.MVCVideo:
                    // MVC dependent view: 項目は StreamCodingInfo の直下
                    retvalue.pInfo = new VideoInfoAVC();
                    setBlockCodingInfoVideo_MVC_Dep(pList, retvalue);
                    break;
                case StreamCodingType.LPCMAudio:
                    retvalue.pInfo = new AudioInfoLPCM();
                    setBlockCodingInfoAudio(pList, retvalue);
                    break;
                case StreamCodingType.AC3Audio:
                case StreamCodingType.TrueHDAudio:
                case StreamCodingType.EAC3Audio:
                    retvalue.pInfo = new AudioInfoAC3();
                    setBlockCodingInfoAudio(pList, retvalue);
                    break;
                case StreamCodingType.DTSAudio:
                case StreamCodingType.DTSHDAudio:
                case StreamCodingType.DTSHDMAAudio:
                    retvalue.pInfo = new AudioInfoDTS();
                    setBlockCodingInfoAudio(pList, retvalue);
                    break;
                case StreamCodingType.PresentationGraphics:
                    retvalue.pInfo = getBlockCodingInfoGSPresentation(pList);
                    break;
                case StreamCodingType.InteractiveGraphics:
                    retvalue.pInfo = getBlockCodingInfoGSInteractive(pList);
                    break;
            }
            return retvalue;
        }

        /// <summary>
        /// Maps trimmed text to an AC3 stream type, case-sensitively. For example, " TrueHD " gives
        /// TRUEHD, while truehd or any unknown text falls back to AC3.
        /// </summary>
        private TS_Wapper.AddEsPramAC3Audio.Ac3StreamType ConvStringToAc3StreamType(string str)
        {
            switch (str.Trim())
            {
                case "AC3":
                    return TS_Wapper.AddEsPramAC3Audio.Ac3StreamType.AC3;
                case "TrueHD":
                    return TS_Wapper.AddEsPramAC3Audio.Ac3StreamType.TRUEHD;
                case "E-AC3":
                    return TS_Wapper.AddEsPramAC3Audio.Ac3StreamType.EAC3;
            }
            return TS_Wapper.AddEsPramAC3Audio.Ac3StreamType.AC3;
        }

        /// <summary>
        /// Same mapping style for the MLP sampling rate: 96kHz gives MLP_96K, and anything
        /// unrecognised gives MLP_48K.
        /// </summary>
        private TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate ConvStringToMlpSampleingRate(string str)
        {
            switch (str.Trim())
            {
                case "48kHz":
                    return TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate.MLP_48K;
                case "96kHz":
                    return TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate.MLP_96K;
                case "192kHz":
                    return TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate.MLP_192K;
            }
            return TS_Wapper.AddEsPramAC3Audio.MlpSamplingRate.MLP_48K;
        }

        /// <summary>
        /// DTS variant of the mapping. DTS-HD MA must have exactly one inner space after trimming,
        /// and unknown text falls back to DTS.
        /// </summary>
        private TS_Wapper.AddEsPramDTSAudio.DtsStreamType ConvStringToDtsStreamType(string str)
        {
            switch (str.Trim())
            {
                case "DTS":
                    return TS_Wapper.AddEsPramDTSAudio.DtsStreamType.DTS;
                case "DTS-HD":
                    return TS_Wapper.AddEsPramDTSAudio.DtsStreamType.DTSHD;
                case "DTS-HD MA":
                    return TS_Wapper.AddEsPramDTSAudio.DtsStreamType.DTSHD_MA;
            }
            return TS_Wapper.AddEsPramDTSAudio.DtsStreamType.DTS;
        }
    }
}
