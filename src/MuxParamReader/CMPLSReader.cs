/*
 * Reads a movie playlist XML file and turns every <MPLS> element directly under the document root
 * into an MPLSInfo, keeping the resulting array for the Data property. LoadXml is the entry point.
 * It loads the file through CProjectReader.LoadValidatedXml, with ValidationCallBack turning
 * schema complaints into ERR_MPLS_BREAKAGE, then hands each <MPLS> to getBlockMPLS. That method
 * sends the PlayList, PlayListMark and ExtensionData sections to their own getBlock… methods,
 * which descend the tree by element local name, skip non-element nodes and ignore names they do
 * not handle. Numbers are read with XmlConvert, and inconsistent counts, missing multi-clip
 * entries or SubPath_type 9 are reported through ThrowMuxErr.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using MuxBase;
using MuxCommon;

namespace MuxParamReader
{
    //---------------------------------------------------------------------
    //概　要：MPLSファイルの解釈を行うクラス
    //---------------------------------------------------------------------
    partial class CMPLSReader : MuxWNotice
    {
        //****************************************************************************
        // メンバー変数
        //----------------------------------------------------------------------------
        MPLSInfo[] mpls;       ///< 解析済みMPLS情報
        //----------------------------------------------------------------------------
        //****************************************************************************

        //****************************************************************************
        // プロパティ
        //----------------------------------------------------------------------------
        public MPLSInfo[] Data
        {
            // Hands out the same array reference stored by the last LoadXml call, so callers see
            // no data (null) until a load has completed at least once.
            get { return this.mpls; }
        }
        //----------------------------------------------------------------------------
        //****************************************************************************

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public CMPLSReader(WarningDelegate pWD)
            : base(pWD)
        {
        }

        //---------------------------------------------------------------------
        //概  要：XMLスキーマ検証失敗時のエラーハンドラー
        //説  明：エラーを発生させる。
        //引　数：送信元
        //        イベント情報
        //戻り値：void
        //---------------------------------------------------------------------
        private void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            //--- エラーを発生させる。
            ThrowMuxErr(MuxCommon.MuxStatusCode.ERR_MPLS_BREAKAGE, args.Message);
        }

        #region Ｐｌａｙｉｔｅｍ周り

        //---------------------------------------------------------------------
        //概 要：<PlayItem> 情報を構造体にセットして返す
        //詳 説：引数は<Loop_PlayItem>下のタグから始めること！
        //       XMLから解析した情報を生成した構造体にセットして返す
        //引 数：PlayItem属性を持つXMLノード
        //戻り値：PlayItem情報を持った構造体
        //---------------------------------------------------------------------
        private PlayItemInfo[] getBlockLoopPlayItem(XmlNode pNode)
        {
            // Collects every direct <PlayItem> child of a <Loop_PlayItem> node in document order,
            // parsing each one with getBlockPlayItem. Other element names are ignored, and a loop
            // with no PlayItem children yields an empty array rather than null.
            int i;
            XmlNodeList pNodes = null;                   // <Loop_playlist>を持つノードのリスト
            ArrayList pList = null;                      // <Playlist>を持つノードのリスト
            string strLocalName = null;                         // このメソッドが担当する<Loop_playlist>内のElement

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            // The ArrayList gathers results of unknown count; ToArray with typeof(PlayItemInfo)
            // later builds a real PlayItemInfo[] so the "as" cast succeeds instead of returning
            // null.
            pList = new ArrayList();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pNodes.Count; i++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    // Whitespace text, comments and other non-element children of the node are
                    // skipped, so indentation in the XML never produces entries.
                    continue;
                }

                // LocalName drops any namespace prefix, and string.Equals compares ordinally, so
                // the match is exact and case-sensitive: "playitem" would not be accepted.
                strLocalName = pNodes[i].LocalName;

                //--- "PlayItem"ならば、ArrayListにAdd。
                if (string.Equals(strLocalName, "PlayItem"))
                {
                    // Items are appended in sibling order, so the third <PlayItem> in the file
                    // ends up at index 2 of the returned array.
                    pList.Add(getBlockPlayItem(pNodes[i]));
                }

            }   // end for(i = 0; i < pNodes.Count; i++)

            //--- ArrayListからPlayItemInfo型にキャスト。
            return pList.ToArray(typeof(PlayItemInfo)) as PlayItemInfo[];
        }
        #endregion
        //---------------------------------------------------------------------
        //概 要：SubPath情報を構造体にセットして返す
        //詳 説：引数は<Loop_SubPath>下のタグから始めること！
        //       XMLから解析した情報を生成した構造体にセットして返す
        //引 数：SubPath属性を持つXMLノード
        //戻り値：SubPath情報を持った構造体
        //---------------------------------------------------------------------
        private SubPathInfo[] getBlockLoopSubPath(XmlNode pNode)
        {
            // Same scheme as the PlayItem loop: every direct <SubPath> child is parsed by
            // getBlockSubPath in document order, and a loop with none gives an empty SubPathInfo
            // array.
            int i;
            XmlNodeList pNodes = null;                 // <Loop_SubPath>を持つノードのリスト
            ArrayList pList = null;                             // <SubPath>を持つノードのリスト
            string sLocalName = null;                         ///このメソッドが担当する<Loop_SubPath>内のElement

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            pList = new ArrayList();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pNodes.Count; i++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[i].LocalName;

                //--- "SubPath"ならば、ArrayListにAdd。
                if (string.Equals(sLocalName, "SubPath"))
                {
                    // getBlockSubPath checks its own SubPlayItem count, so a single inconsistent
                    // SubPath is reported while this loop is still running.
                    pList.Add(getBlockSubPath(pNodes[i]));
                }

            }   // end for(i = 0; i < pNodes.Count; i++)

            //--- ArrayListからSubPathInfo型にキャスト。
            return pList.ToArray(typeof(SubPathInfo)) as SubPathInfo[];

        }

        //---------------------------------------------------------------------
        //概 要：<Loop_angle>下を解析して、
        //　　　：string[9]を作る
        //引 数：Loop_angle属性を持つXMLノード
        //戻り値：Clip_Information_file_name
        //---------------------------------------------------------------------
        private string[] getBlockLoop_angle(XmlNode pNode)
        {
            // Flattens the Clip_Information_file_name elements of every <angle> child into one
            // string array. An angle holding two names contributes two entries and an angle
            // holding none contributes nothing, so the array length is the number of names found,
            // not necessarily the number of angles; for example two angles with clips "A" and "B"
            // give ["A", "B"].
            int i, j;
            XmlNodeList pNodes;
            XmlNodeList pAngleNodes = null;                         // angle下のXmlNodeList
            ArrayList pList = null;   // <SubPath>を持つノードのリスト
            string sLocalName;
            string sName = null;

            // 必要な変数の初期化
            pNodes = null;
            pAngleNodes = null;
            sName = null;

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            pList = new ArrayList();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pNodes.Count; j++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[j].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[j].LocalName;

                //--- "angle"ならば、ArrayListにAdd。
                if (string.Equals(sLocalName, "angle"))
                {
                    // Only the direct children of this <angle> are searched; a file name nested
                    // deeper inside the angle is not picked up.
                    pAngleNodes = pNodes[j].ChildNodes;

                    for (i = 0; i < pAngleNodes.Count; i++)
                    {
                        //--- Elementでなければ、continue。
                        if (pAngleNodes[i].NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sName = pAngleNodes[i].LocalName;

                        if (string.Equals(sName, "Clip_Information_file_name"))
                        {
                            // InnerText returns the concatenated text of the element without
                            // trimming, so surrounding whitespace inside the tag becomes part of
                            // the file name.
                            pList.Add(pAngleNodes[i].InnerText);
                        } // end if "Clip_Information_file_name"

                    }   // end for(i = 0; i < pAngleNodes.Count; i++)
                } //end if(string.Equals(sLocalName, "angle"))

            }   // end for(j = 0; j < pNodes.Count; j++)

            //--- ArrayListからstring型にキャスト。
            return pList.ToArray(typeof(string)) as string[];

        }

        //---------------------------------------------------------------------
        //概 要：SubPath属性を持つXMLノードから生成した構造体にセットして返す
        //詳 説：引数は"SubPath"のタグからはじめること
        //　　　　XMLから解析したデータを生成した構造体にセットして返す
        //引 数：SubPath属性を持つXMLノード
        //戻り値：SubPath情報を持った構造体
        //---------------------------------------------------------------------
        private SubPathInfo getBlockSubPath(XmlNode pNode)
        {
            // Reads SubPath_type, the declared number_of_SubPlayItems and the <Loop_SubPlayItem>
            // block into a new SubPathInfo, then compares the declared count with the parsed
            // items. Children may appear in any order because the check runs only after the loop;
            // a repeated element overwrites the earlier value.
            int i;
            XmlNodeList pNodes = null;           // <SubPath> を持つノードのリスト
            SubPathInfo pItemInfo = null;                // 引数として渡されたnodeから取り出した情報を格納する構造体
            string sLocalName = null;                  // このメソッドが担当する<SubPath>内のElement
            // Starts at zero, so when <number_of_SubPlayItems> is absent the check below passes
            // only if the SubPlayItem loop is present and empty.
            ushort sum = 0;                  // 1つのSubPath属性下にあるSubPlayItem属性の個数

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            pItemInfo = new SubPathInfo();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pNodes.Count; i++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[i].LocalName;

                //--- SubPath_type情報ならば。
                if (string.Equals(sLocalName, "SubPath_type"))
                {
                    // XmlConvert.ToByte throws for text that is not an integer in 0–255, such as
                    // "256" or "abc".
                    pItemInfo.SubPathType = XmlConvert.ToByte(pNodes[i].InnerText);
                }
                //--- number_of_SubPlayItems情報ならば。
                else if (string.Equals(sLocalName, "number_of_SubPlayItems"))
                {
                    // Parsed as an unsigned 16-bit value, so the declared count can range from 0
                    // to 65535.
                    sum = XmlConvert.ToUInt16(pNodes[i].InnerText);
                }
                //--- Loop_SubPlayItem情報ならば。
                else if (string.Equals(sLocalName, "Loop_SubPlayItem"))
                {
                    //--- Loop_SubPlayItem属性ブロックを解析して
                    //--- SubPlayItem情報にセット。
                    pItemInfo.SubPlayItems = getBlockLoopSubPlayItem(pNodes[i]);
                }

            }   // end for(i = 0; i < pNodes.Count; i++)

            //--- ここに来て、SubPlayItem情報がなかったり個数が違う場合にはエラー
            if ((pItemInfo.SubPlayItems == null) || (pItemInfo.SubPlayItems.Length != sum))
            {
                // Reached when <Loop_SubPlayItem> was missing (SubPlayItems still null) or its
                // item count disagrees with the declared one; for example number_of_SubPlayItems 2
                // with three <SubPlayItem> elements compares 3 with 2 and is reported.
                ThrowMuxErr(MuxStatusCode.ERR_MPLS_INVALID_VALUE, "<number_of_SubPlayItems>");
            }

            // The SubPlayItem array is the one built by getBlockLoopSubPlayItem; SubPathType keeps
            // its default when <SubPath_type> is absent.
            return pItemInfo;
        }


        //---------------------------------------------------------------------
        //概 要：<Loop_SubPlayItem>下を解析して、
        //　　　：SubPlayItemInfo[]配列にセットして返す
        //詳 説：<Loop_SubPlayItem>下のタグから始めること！
        //       XMLから解析した情報を生成した構造体にセットして返す
        //引 数：Loop_SubPlayItem属性を持つXMLノード
        //戻り値：PlayItem情報を持ったSubPlayItemInfo[]配列
        //---------------------------------------------------------------------
        private SubPlayItemInfo[] getBlockLoopSubPlayItem(XmlNode pNode)
        {
            // Gathers every direct <SubPlayItem> child of a <Loop_SubPlayItem> node, in document
            // order, into a SubPlayItemInfo array; the length of this array is what
            // getBlockSubPath compares with number_of_SubPlayItems.
            int i;
            XmlNodeList pNodes = null;                   // <Loop_SubPlayItem>を持つノードのリスト
            ArrayList pList = null;                      // <SubPlayItem>を持つノードのリスト
            string sLocalName = null;                         // このメソッドが担当する<Loop_SubPlayItem>内のElement

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            pList = new ArrayList();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pNodes.Count; i++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[i].LocalName;

                //--- "SubPlayItem"ならば、ArrayListにAdd。
                if (string.Equals(sLocalName, "SubPlayItem"))
                {
                    // Each item is parsed by getBlockSubPlayItem, which may itself report a
                    // multi-clip inconsistency before the item is added.
                    pList.Add(getBlockSubPlayItem(pNodes[i]));
                }

            }   // end for(i = 0; i < pNodes.Count; i++)

            //--- ArrayListからSubPlayItemInfo型にキャスト。
            return pList.ToArray(typeof(SubPlayItemInfo)) as SubPlayItemInfo[];
        }

        //---------------------------------------------------------------------
        //概 要：<Loop_SubPlayItem>下を解析して、
        //　　　：SubPlayItem情報を格納したSubPlayItemInfoを生成して
        //　　　：SubPlayItemInfo[]配列にセットして返す
        //詳 説：<Loop_SubPlayItem>のタグから始めること！
        //       XMLから解析した情報を生成した構造体にセットして返す
        //引 数：PlayItem属性を持つXMLノード
        //戻り値：PlayItem情報を持ったSubPlayListInfo[]
        //---------------------------------------------------------------------
        private SubPlayItemInfo getBlockSubPlayItem(XmlNode pNode)
        {
            // Fills a SubPlayItemInfo from the children of one <SubPlayItem>: clip file name,
            // multi-clip flag, connection condition, IN time and, under
            // <Select_is_multi_Clip_entries>, the list of extra clip file names. The multi-clip
            // check runs after all children are read, so the flag and its entries may appear in
            // either order.
            SubPlayItemInfo pItemInfo = null;   // <SubPlayItem>情報を持つ構造体インスタンス生成
            XmlNode pSubPlayItemNode = null;      // <SubPlayItem>を持つノード
            int i, j;
            string sLocalName = null;
            string sLocalNameOfMultiClipInfoFileNames = null;
            XmlNodeList pSubPlayItemNodeList = null;
            XmlNodeList pSubPlayItemMultiClipInfoFileNamesNodeList = null;

            // Holds the raw numeric condition just long enough to map it onto a MuxConnectionMode
            // value.
            byte sp_connection_condition;                        ///< sp_connection_conditionの変換用

            // インスタンス生成
            pItemInfo = new SubPlayItemInfo();
            pSubPlayItemNodeList = pNode.ChildNodes;

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pSubPlayItemNodeList.Count; i++)
            {
                pSubPlayItemNode = pSubPlayItemNodeList[i];
                //--- Elementでなければ、continue。
                if (pSubPlayItemNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pSubPlayItemNode.LocalName;

                //--- もしClip_Information_file_name情報ならば
                if (string.Equals(sLocalName, "Clip_Information_file_name"))
                {
                    pItemInfo.ClipInfoFileName = pSubPlayItemNode.InnerText;
                }
                //--- もしisMultiClipEntries情報ならば
                else if (string.Equals(sLocalName, "is_multi_Clip_entries"))
                {
                    // XmlConvert.ToBoolean accepts "true", "false", "1" and "0"; any other text
                    // throws.
                    pItemInfo.IsMultiClipEntries = XmlConvert.ToBoolean(pSubPlayItemNode.InnerText);
                }

                //--- もしsp_connection_condition情報ならば
                else if (string.Equals(sLocalName, "sp_connection_condition"))
                {
                    // Only two raw values are distinguished: 5 maps to SP_ROUND_DIV_BODY, 6 to
                    // SP_END_DIV_BODY, and every other byte, for example 0 or 1, falls back to
                    // SP_0.
                    sp_connection_condition = XmlConvert.ToByte(pSubPlayItemNode.InnerText);
                    if (sp_connection_condition == 5 )
                    {
                        pItemInfo.SpConnectionCondition = MuxConnectionMode.SP_ROUND_DIV_BODY;
                    }
                    else if (sp_connection_condition == 6)
                    {
                        pItemInfo.SpConnectionCondition = MuxConnectionMode.SP_END_DIV_BODY;
                    }
                    else
                    {
                        pItemInfo.SpConnectionCondition = MuxConnectionMode.SP_0;
                    }
                }


                //--- もしSubPlayItem_IN_time情報ならば
                else if (string.Equals(sLocalName, "SubPlayItem_IN_time"))
                {
                    // The text is parsed as a signed 64-bit integer before the cast, so it must
                    // lie within the range of long even though InTime is unsigned.
                    pItemInfo.InTime = (ulong)XmlConvert.ToInt64(pSubPlayItemNode.InnerText);
                }

                //--- もしSelect isMultiClipEntries情報ならば
                else if (string.Equals(sLocalName, "Select_is_multi_Clip_entries"))
                {
                    //--- Select isMultiClipEntries属性を持つ
                    //--- <SubClip_entryName>のブロック（Loopじゃないけど）で呼ばれる
                    //--- サブルーチンでSelect isMultiClipEntries情報を生成して
                    //--- PlayItemInfoにセット。
                    pSubPlayItemMultiClipInfoFileNamesNodeList = pSubPlayItemNode.ChildNodes;
                    // Inside the select block only <multi_clip_entries> is used; if it occurs more
                    // than once, the last one replaces the earlier file name list.
                    for (j = 0; j < pSubPlayItemMultiClipInfoFileNamesNodeList.Count; j++)
                    {
                        //--- Elementでなければ、continue。
                        if (pSubPlayItemMultiClipInfoFileNamesNodeList[j].NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        sLocalNameOfMultiClipInfoFileNames = pSubPlayItemMultiClipInfoFileNamesNodeList[j].LocalName;
                        //--- <multi_clip_entries>の場合
                        if (string.Equals(sLocalNameOfMultiClipInfoFileNames, "multi_clip_entries"))
                        {
                            // getBlockMultiClipEntries returns the Clip_Information_file_name
                            // values found under its first <Loop_subClip_entry>, or an empty array
                            // when there is none.
                            pItemInfo.MultiClipInfoFileNames
                                = this.getBlockMultiClipEntries(pSubPlayItemMultiClipInfoFileNamesNodeList[j]);
                        }
                        else
                        {
                            continue;
                        }
                    }

                }   // end if(string.Equals(sLocalName, "Select_is_multi_Clip_entries"))


            }	// end for

            // Validated only when the flag is true; with the flag false, any file names that were
            // read are kept but not checked.
            if (pItemInfo.IsMultiClipEntries)
            {
                // Catches both a missing select block (the array is still null) and a block whose
                // entries produced no file names (an empty array), since either leaves no extra
                // clip to use.
                if (pItemInfo.MultiClipInfoFileNames == null
                    || pItemInfo.MultiClipInfoFileNames.Length < 1)
                {
                    ThrowMuxErr(MuxStatusCode.ERR_MPLS_INVALID_VALUE,
                        "<is_multi_Clip_entries> is true and <multi_clip_entries> is 1");
                }
            }


            return pItemInfo;
        }


        //---------------------------------------------------------------------
        //概 要：<Loop_subClip_entry>下を解析して、
        //　　　：string配列を作る
        //引 数：Loop_SubClip_entry属性を持つXMLノード
        //戻り値：Clip_Information_file_name
        //---------------------------------------------------------------------
        private string[] getBlockLoopSubClipEntry(XmlNode pNode)
        {
            // Collects the Clip_Information_file_name of every direct <subClip_entry> child into
            // one string array, in document order; an entry with no file name adds nothing, so the
            // result can be shorter than the number of entries.
            int i, j;
            XmlNode pSubClipEntryNode;
            XmlNodeList pSubClipEntryNodeList;
            XmlNodeList pNodes = null;                         // subClip_entry下のXmlNodeList
            ArrayList pList = null;   // <subClip_entry>を持つノードのリスト
            string sLocalName = null;
            string sLocalNameOfSubClipEntry = null;

            // 必要な変数の初期化
            pSubClipEntryNode = null;
            pSubClipEntryNodeList = null;

            // 必要な変数の初期化
            pNodes = pNode.ChildNodes;
            pList = new ArrayList();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pNodes.Count; j++)
            {
                // This variable is reused for the inner children below; the outer loop is
                // unaffected because it reloads the variable from pNodes[j] on every pass.
                pSubClipEntryNode = pNodes[j];
                //--- Elementでなければ、continue。
                if (pSubClipEntryNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pSubClipEntryNode.LocalName;

                //--- "subClip_entry"ならば、ArrayListにAdd。
                if (string.Equals(sLocalName, "subClip_entry"))
                {
                    // Only the direct children of the entry are searched for the file name
                    // element.
                    pSubClipEntryNodeList = pSubClipEntryNode.ChildNodes;

                    for (i = 0; i < pSubClipEntryNodeList.Count; i++)
                    {
                        pSubClipEntryNode = pSubClipEntryNodeList[i];
                        //--- Elementでなければ、continue。
                        if (pSubClipEntryNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalNameOfSubClipEntry = pSubClipEntryNode.LocalName;

                        if (string.Equals(sLocalNameOfSubClipEntry, "Clip_Information_file_name"))
                        {
                            // The untrimmed InnerText is stored, and one entry holding two name
                            // elements adds two strings.
                            pList.Add(pSubClipEntryNode.InnerText);
                        } // end if "Clip_Information_file_name"

                    }   // end for(i = 0; i < pSubClipEntryNodeList.Count; i++)
                } //end if(string.Equals(sLocalName, "subClip_entry"))

            }   // end for(j = 0; j < pNodes.Count; j++)

            //--- ArrayListからstring型にキャスト。
            return pList.ToArray(typeof(string)) as string[];

        }

        //---------------------------------------------------------------------
        //概 要：<PL_Mark情報を>を持つXMLノードから生成した構造体PlayListInfoにセットして返す
        //詳 説：引数は"<PL_Mark>"のタグからはじめること
        //　　　　XMLから解析したデータを生成した構造体にセットして返す
        //引 数：<PlayList_Mark>を持つXMLノード
        //戻り値：<PlayList_Mark>情報を持った配列
        //---------------------------------------------------------------------
        private PL_MarkInfo[] getBlockPlayListMark(XmlNode pNode)
        {
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            int i;
            // Returns the marks of the first <Loop_PL_Mark> child of a <PlayListMark> node; any
            // later <Loop_PL_Mark> siblings are never read.
            XmlNodeList pNodeList;
            XmlNode pNodePL_Mark;
            string sLocalName;
            PL_MarkInfo[] pPL_Mark;

            //--- 必要な変数の初期化
            pNodeList = pNode.ChildNodes;
            pNodePL_Mark = null;
            pPL_Mark = null;
            sLocalName = null;

            for (i = 0; i < pNodeList.Count; i++)
            {
                pNodePL_Mark = pNodeList[i];
                //--- Elementでなければ、continue。
                if (pNodePL_Mark.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodePL_Mark.LocalName;

                //--- "Loop_PL_Mark"ならば、解析して返す。
                if (string.Equals(sLocalName, "Loop_PL_Mark"))
                {
                    // Returning here, inside the loop, is what makes only the first matching loop
                    // count.
                    pPL_Mark = getBlockLoop_PL_Mark(pNodePL_Mark);
                    return pPL_Mark;
                }

            }   // end for(i = 0; i < pNodeList.Count; i++)

            // With no <Loop_PL_Mark> present the caller still receives an empty array, so
            // PlayListMarks is never set to null by this path.
            pPL_Mark = new PL_MarkInfo[0];

            return pPL_Mark;
        }

        //---------------------------------------------------------------------
        //概 要：<PL_Mark情報を>を持つXMLノードから生成した構造体PlayListInfoにセットして返す
        //詳 説：引数は"<Loop_PL_Mark>"のタグからはじめること
        //　　　　XMLから解析したデータを生成した構造体にセットして返す
        //引 数：<Loop_PlayList_Mark>を持つXMLノード
        //戻り値：<PlayList_Mark>情報を持った配列
        //---------------------------------------------------------------------
        private PL_MarkInfo[] getBlockLoop_PL_Mark(XmlNode pNode)
        {
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            int i;
            // Parses every direct <PL_Mark> child with getBlockPL_Mark and returns them in
            // document order as a PL_MarkInfo array, empty when none are found.
            XmlNodeList pNodeList;
            XmlNode pNodePL_Mark;
            string sLocalName;
            ArrayList pList;


            //--- 必要な変数の初期化
            pList = new ArrayList();
            pNodeList = pNode.ChildNodes;
            pNodePL_Mark = null;
            sLocalName = null;

            for (i = 0; i < pNodeList.Count; i++)
            {
                pNodePL_Mark = pNodeList[i];
                //--- Elementでなければ、continue。
                if (pNodePL_Mark.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodePL_Mark.LocalName;

                //--- "PL_Mark"ならば、MarkInfo型にキャスト。
                if (string.Equals(sLocalName, "PL_Mark"))
                {
                    // Elements that are not <PL_Mark> are ignored, so unrelated siblings do not
                    // add empty marks.
                    pList.Add(getBlockPL_Mark(pNodePL_Mark));
                }

            }   // end for(i = 0; i < pNodeList.Count; i++)

            return pList.ToArray(typeof(PL_MarkInfo)) as PL_MarkInfo[];
        }

        //---------------------------------------------------------------------
        //概 要：<PL_Mark情報を>を持つXMLノードから生成した構造体PlayListInfoにセットして返す
        //詳 説：引数は"<PL_Mark>"のタグからはじめること
        //　　　　XMLから解析したデータを生成した構造体にセットして返す
        //引 数：<PlayList_Mark>を持つXMLノード
        //戻り値：<PlayList_Mark>情報を持った配列
        //---------------------------------------------------------------------
        private PL_MarkInfo getBlockPL_Mark(XmlNode pNode)
        {
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            int i;
            // Reads the four known mark fields from the children of one <PL_Mark>. Names outside
            // the switch are ignored, and a field whose element is absent keeps whatever value a
            // new PL_MarkInfo holds.
            XmlNode pTemp;
            MuxBase.PL_MarkInfo PL_Mark = null;
            string sLocalName;
            XmlNodeList pTempMarkInfo = null;

            // 必要な変数の初期化
            pTemp = null;
            PL_Mark = new PL_MarkInfo();
            sLocalName = null;


            pTempMarkInfo = pNode.ChildNodes;
            for (i = 0; i < pTempMarkInfo.Count; i++)
            {
                pTemp = pTempMarkInfo[i];
                //--- Elementでなければ、continue。
                if (pTemp.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pTemp.LocalName;

                //--- 属性名取り出し。
                switch (sLocalName)
                {
                    // ToByte limits mark_type to 0–255; other text throws.
                    case "mark_type":
                        //--- PL_Markのmark_type情報なら、数値に変換。
                        PL_Mark.mark_type = XmlConvert.ToByte(pTemp.InnerText);
                        break;
                    // Parsed as unsigned 16-bit, so the referenced PlayItem index may be 0–65535.
                    case "ref_to_PlayItem_id":
                        //--- PL_Markのref_to_PlayItem_id情報なら、数値に変換。
                        PL_Mark.ref_to_PlayItem_id = XmlConvert.ToUInt16(pTemp.InnerText);
                        break;
                    // Parsed as unsigned 32-bit; text outside 0–4294967295 throws.
                    case "mark_time_stamp":
                        //--- PL_Markのmark_time_stamp情報なら、数値に変換。
                        PL_Mark.mark_time_stamp = XmlConvert.ToUInt32(pTemp.InnerText);
                        break;
                    // The value is parsed as a 32-bit unsigned integer and then narrowed with a
                    // cast to ushort, the type of entry_ES_PID.
                    case "entry_ES_PID":
                        //--- PL_Markのentry_ES_PID情報なら、数値に変換。
                        PL_Mark.entry_ES_PID = (ushort)XmlConvert.ToUInt32(pTemp.InnerText);
                        break;
                }

            }   // end for(i = 0; i < pTempMarkInfo.Count; i++)

            return PL_Mark;
        }


        //---------------------------------------------------------------------
        //概 要：<Loop_data_block>を持つXMLノードから生成した
        //       構造体PL_ExtensionDataにセットして返す
        //詳 説：XMLから解析したデータを生成した構造体にセットして返す
        //引 数：<Loop_data_block>を含むXMLノード
        //戻り値：<data_block>情報を持ったPL_ExtensionData
        //---------------------------------------------------------------------
        private PL_ExtensionData getBlockPL_ExtensionData(XmlNode pNode)
        {
            // Walks <ExtensionData> → <Loop_data_block> → <data_block> and appends each block that
            // getdata_block recognises. The returned object is always created, but its data_block
            // list stays null unless at least one block carries a SubPath_entries_extension or
            // STN_table_SS.
            PL_ExtensionData pPL_ExtensionData;
            int j, i;
            XmlNode pChildNode;
            XmlNodeList pChildNodes;
            XmlNodeList pGrandChildNodes;          // <Loop_data_block>の下にあるタグのリスト
            string sLocalName;
            string sLocalNameChild;

            MuxBase.PL_data_block data;

            // インスタンス生成
            pPL_ExtensionData = new PL_ExtensionData();

            pChildNodes = pNode.ChildNodes;
            pChildNode = null;
            pGrandChildNodes = null;
            data = null;
            sLocalName = null;
            sLocalNameChild = null;
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pChildNodes.Count; i++)
            {
                // pChildNode is reused for the grandchildren below; the outer loop reads
                // pChildNodes[i] afresh each pass, so that reuse does not skip siblings.
                pChildNode = pChildNodes[i];
                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pChildNode.LocalName;

                //--- sLocalNameが"Loop_data_block"ならば
                if (string.Equals(sLocalName, "Loop_data_block"))
                {
                    // Several <Loop_data_block> elements are allowed, and their blocks all land in
                    // the same list in document order.
                    pGrandChildNodes = pChildNode.ChildNodes;

                    for (j = 0; j < pGrandChildNodes.Count; j++)
                    {
                        pChildNode = pGrandChildNodes[j];
                        //--- Elementでなければ、continue。
                        if (pChildNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalNameChild = pChildNode.LocalName;

                        if (string.Equals(sLocalNameChild, "data_block"))
                        {
                            //--- sLocalNameChildが"data_block"ならば、
                            //--- <data_block>を解析

                            data = this.getdata_block(pChildNode);
                            // getdata_block returns null for a block holding neither recognised
                            // section, and such blocks are dropped rather than stored as empty
                            // entries.
                            if(data != null)
                            {
                                if (pPL_ExtensionData.data_block == null)
                                {
                                    // The list is created lazily on the first kept block, so
                                    // callers must handle a null list when nothing was kept.
                                    pPL_ExtensionData.data_block = new List<PL_data_block>();
                                }
                                pPL_ExtensionData.data_block.Add(data);
                            }
                        }

                    } //end for(j = 0; j < pGrandChildNodes.Count; j++)

                } //end if(sLocalName == "Loop_data_block")
            } // end for( i = 0; i < pChildNodes.Count; i++ )


            return pPL_ExtensionData;
        }

        //---------------------------------------------------------------------
        //概 要：<data_block>を指定されたXmlNodeから解析する
        //引 数：<data_block>のあるXMLノード
        //戻り値：解析済み<data_block>
        //---------------------------------------------------------------------
        private PL_data_block getdata_block(XmlNode pNode)
        {
            // Builds one PL_data_block from the <SubPath_entries_extension> and <STN_table_SS>
            // children of a <data_block>; if either appears more than once, the later one replaces
            // the earlier.
            PL_data_block pPL_data_block;
            int j;
            XmlNodeList pNodeList;
            XmlNode pChildNode;
            string sLocalName;
            
            // インスタンス生成
            pPL_data_block = new PL_data_block();

            pNodeList = pNode.ChildNodes;
            pChildNode = null;
            sLocalName = null;
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pNodeList.Count; j++)
            {
                pChildNode = pNodeList[j];
                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                sLocalName = pChildNode.LocalName;

                // getBlockSubPathExtension returns an object on every path, so the mere presence
                // of this element is enough to keep the block.
                if (string.Equals(sLocalName, "SubPath_entries_extension"))
                {
                    pPL_data_block.SubPathEntriesExtension = this.getBlockSubPathExtension(pChildNode);
                }
                else if (string.Equals(sLocalName, "STN_table_SS"))
                {
                    // The STN table comes back null when none of its play items yields a
                    // dependent-view stream, which then counts as absent in the check below.
                    pPL_data_block.STN_table_SS = this.getBlock_STN_table_SS(pChildNode);
                }

            } //end for(j = 0; j < pNodeList.Count; j++)

            // A block with neither section is signalled with null so getBlockPL_ExtensionData can
            // skip it.
            if(pPL_data_block.SubPathEntriesExtension != null || pPL_data_block.STN_table_SS != null)
            {
                return pPL_data_block;
            }
            else
            {
                return null;
            }
        }

        //---------------------------------------------------------------------
        //概 要：<STN_table_SS>を指定されたXmlNodeから解析する
        //引 数：<STN_table_SS>のあるXMLノード
        //戻り値：解析済み<STN_table_SS>
        //---------------------------------------------------------------------
        private STN_table_SS getBlock_STN_table_SS(XmlNode pNode)
        {
            // Follows <Loop_playItems> → <playItem> → <STN_table_SS_for_PlayItem> and collects one
            // dependent-view stream per table that yields one. The table object is created only on
            // the first stream found, so the method returns null when there are none.
            STN_table_SS pSTN_table_SS = null;
            XmlNode pChildNode;
            XmlNodeList pChildNodes;
            string sLocalName;

            int i, j, k;
            XmlNodeList pNodeList_1;
            XmlNode pNodeList_2;
            XmlNodeList pNodeList_3;
            XmlNode pNodeList_4;
            Dependent_view_video_stream dependents;

            // インスタンス生成
            pSTN_table_SS = null;

            pChildNodes = pNode.ChildNodes;
            pChildNode = null;
            sLocalName = null;
            pNodeList_1 = null;
            pNodeList_2 = null;
            pNodeList_3 = null;
            pNodeList_4 = null;

            pSTN_table_SS = null;
            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pChildNodes.Count; j++)
            {
                pChildNode = pChildNodes[j];
                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                sLocalName = pChildNode.LocalName;

                if (string.Equals(sLocalName, "Loop_playItems"))
                {
                    // Every <Loop_playItems> child is walked, and streams from all of them go into
                    // the same list.
                    pNodeList_1 = pChildNode.ChildNodes;

                    for (i = 0; i < pNodeList_1.Count; i++)
                    {
                        pNodeList_2 = pNodeList_1[i];
                        //--- Elementでなければ、continue。
                        if (pNodeList_2.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalName = pNodeList_2.LocalName;

                        if (string.Equals(sLocalName, "playItem"))
                        {
                            pNodeList_3 = pNodeList_2.ChildNodes;

                            for (k = 0; k < pNodeList_3.Count; k++)
                            {
                                pNodeList_4 = pNodeList_3[k];
                                //--- Elementでなければ、continue。
                                if (pNodeList_4.NodeType != XmlNodeType.Element)
                                {
                                    continue;
                                }

                                //--- 属性名取り出し。
                                sLocalName = pNodeList_4.LocalName;

                                if (string.Equals(sLocalName, "STN_table_SS_for_PlayItem"))
                                {
                                    // Null results are skipped, so list positions need not match
                                    // playItem positions; with three play items where only the
                                    // second lacks a stream, the list holds two entries, from the
                                    // first and third.
                                    dependents = this.getBlock_Dependent_view_video_stream(pNodeList_4);
                                    if(dependents != null)
                                    {
                                        if (pSTN_table_SS == null)
                                        {
                                            // Creating the table and its list together ensures a
                                            // non-null STN_table_SS always comes with a non-null
                                            // DepVideoStream.
                                            pSTN_table_SS = new STN_table_SS();
                                            pSTN_table_SS.DepVideoStream = new List<Dependent_view_video_stream>();
                                        }
                                        pSTN_table_SS.DepVideoStream.Add(dependents);
                                    }
                                }
                            } //end for(k = 0;...)
                        }
                    }
                }

            } //end for(j = 0; j < pChildNodes.Count; j++)

            return pSTN_table_SS;
        }
        //---------------------------------------------------------------------
        //概 要：<Dependent_view_video_stream>を指定されたXmlNodeから解析する
        //引 数：<Dependent_view_video_stream>のあるXMLノード
        //戻り値：解析済み<Dependent_view_video_stream>
        //---------------------------------------------------------------------
        private Dependent_view_video_stream getBlock_Dependent_view_video_stream(XmlNode pNode)
        {
            // Descends <Loop_primary_video_stream_entries> → <primary_video_stream_entry> →
            // <MVC_Dependent_view_video_stream_entry> → <stream_entry> and parses only the first
            // <stream_entry> reached; null is returned when that path does not exist.
            Dependent_view_video_stream pDependent = null;
            XmlNode pChildNode;
            XmlNodeList pChildNodes;
            string sLocalName;

            int i, j, k, l;
            XmlNodeList pNodeList;
            XmlNodeList pNodeList_1;
            XmlNode pNodeList_2;
            XmlNodeList pNodeList_3;
            XmlNode pNodeList_4;

            // インスタンス生成
            pChildNodes = pNode.ChildNodes;

            pDependent = null;

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pChildNodes.Count; j++)
            {
                pChildNode = pChildNodes[j];

                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                sLocalName = pChildNode.LocalName;

                if (string.Equals(sLocalName, "Loop_primary_video_stream_entries"))
                {
                    pNodeList_1 = pChildNode.ChildNodes;

                    for (i = 0; i < pNodeList_1.Count; i++)
                    {
                        pNodeList_2 = pNodeList_1[i];
                        //--- Elementでなければ、continue。
                        if (pNodeList_2.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalName = pNodeList_2.LocalName;

                        if (string.Equals(sLocalName, "primary_video_stream_entry"))
                        {
                            pNodeList_3 = pNodeList_2.ChildNodes;

                            for (k = 0; k < pNodeList_3.Count; k++)
                            {
                                pNodeList_4 = pNodeList_3[k];
                                //--- Elementでなければ、continue。
                                if (pNodeList_4.NodeType != XmlNodeType.Element)
                                {
                                    continue;
                                }

                                //--- 属性名取り出し。
                                sLocalName = pNodeList_4.LocalName;

                                if (string.Equals(sLocalName, "MVC_Dependent_view_video_stream_entry"))
                                {
                                    pNodeList = pNodeList_4.ChildNodes;

                                    for (l = 0; l < pNodeList.Count; l++)
                                    {
                                        pChildNode = pNodeList[l];
                                        //--- Elementでなければ、continue。
                                        if (pChildNode.NodeType != XmlNodeType.Element)
                                        {
                                            continue;
                                        }

                                        //--- 属性名取り出し。
                                        sLocalName = pChildNode.LocalName;
                                        if (string.Equals(sLocalName, "stream_entry"))
                                        {
                                            // The result is returned at once, even when it is
                                            // null, so a later <stream_entry> is never examined
                                            // once the first has been found.
                                            pDependent = this.getBlock_Dependent_stream_entry(pChildNode);
                                            return pDependent;
                                        }

                                    } //end for(l = 0;...)
                                }

                            } //end for(k = 0;...)
                        }
                    }
                }

            } //end for(j = 0; j < pChildNodes.Count; j++)

            // Reached only when no <stream_entry> was found along the path, in which case
            // pDependent is still null.
            return pDependent;
        }
        //---------------------------------------------------------------------
        //概 要：<stream_entry>を指定されたXmlNodeから解析する
        //引 数：<stream_entry>のあるXMLノード
        //戻り値：解析済み<stream_entry>
        //---------------------------------------------------------------------
        private Dependent_view_video_stream getBlock_Dependent_stream_entry(XmlNode pNode)
        {
            // Reads the sub-path references of a dependent-view stream from <Select_type> →
            // <type_2>. An object is created only when a <type_2> element exists, so any other
            // type yields null; with several <type_2> elements, each one starts a fresh object and
            // the last wins.
            Dependent_view_video_stream stream = null;
            XmlNode pChildNode;
            XmlNodeList pChildNodes;
            string sLocalName;

            int j, k, l;
            XmlNodeList pNodeList_1;
            XmlNode pNodeList_2;
            XmlNodeList pNodeList_3;
            XmlNode pNodeList_4;

            // インスタンス生成
            stream = null;
            pChildNode = null;
            sLocalName = null;

            pChildNodes = pNode.ChildNodes;

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pChildNodes.Count; j++)
            {
                pChildNode = pChildNodes[j];

                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                sLocalName = pChildNode.LocalName;

                if (string.Equals(sLocalName, "Select_type"))
                {
                    //--- Select_type属性を持つ
                    //--- <stream_entry> stream_entryのブロックで呼ばれる
                    //--- サブルーチンでSelect_type情報を生成して
                    //--- PL_ExtensionData にセット。
                    pNodeList_1 = pChildNode.ChildNodes;

                    // Only <type_2> children of the select block are acted on; other element names
                    // are skipped without error.
                    for (k = 0; k < pNodeList_1.Count; k++)
                    {
                        //--- type保持
                        pNodeList_2 = pNodeList_1[k];
                        //--- Elementでなければ、continue。
                        if (pNodeList_2.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalName = pNodeList_2.LocalName;

                        if (string.Equals(sLocalName, "type_2"))
                        {
                            // type2の１階層下

                            pNodeList_3 = pNodeList_2.ChildNodes;
                            // インスタンス生成
                            stream = new Dependent_view_video_stream();

                            for (l = 0; l < pNodeList_3.Count; l++)
                            {
                                pNodeList_4 = pNodeList_3[l];
                                //--- Elementでなければ、continue。
                                if (pNodeList_4.NodeType != XmlNodeType.Element)
                                {
                                    continue;
                                }

                                //--- 属性名取り出し。
                                sLocalName = pNodeList_4.LocalName;
                                if (string.Equals(sLocalName, "ref_to_SubPath_id"))
                                {
                                    // Both reference ids are limited to 0–255 by ToByte.
                                    stream.ref_to_SubPath_id = XmlConvert.ToByte(pNodeList_4.InnerText);
                                }
                                else if (string.Equals(sLocalName, "ref_to_SubClip_entry_id"))
                                {
                                    stream.ref_to_SubClip_entry_id = XmlConvert.ToByte(pNodeList_4.InnerText);
                                }
                                else if (string.Equals(sLocalName, "ref_to_stream_PID_of_subClip"))
                                {
                                    // The PID of the sub-clip stream is parsed as unsigned 16-bit,
                                    // 0–65535.
                                    stream.ref_to_stream_PID_of_subClip = XmlConvert.ToUInt16(pNodeList_4.InnerText);
                                }
                            } //end for(l = 0;...)
                        }
                    }	// end for(k = 0;...)
                }

            } //end for(j = 0; j < pChildNodes.Count; j++)

            return stream;
        }

        //---------------------------------------------------------------------
        //概 要：<SubPath_entries_extension>を指定されたXmlNodeから解析する
        //引 数：<SubPath_entries_extension>のあるXMLノード
        //戻り値：解析済み<SubPath_entries_extension>
        //---------------------------------------------------------------------
        private SubPathEntriesExtension getBlockSubPathExtension(XmlNode pNode)
        {
            // Reads the declared extension count and the <Loop_SubPath_extensions> list into a
            // SubPathEntriesExtension, which is returned on every path even when empty. The
            // declared count is stored but never compared with the number of extensions kept.
            SubPathEntriesExtension pExtension;
            XmlNode pChildNode;
            XmlNodeList pChildNodes;
            string sLocalName;

            int j, k;
            XmlNode pNodeList;
            XmlNodeList pNodeList_1;
            SubPath_extension extension;

            // 変数初期化
            pExtension = null;
            pChildNode = null;
            sLocalName = null;
            pNodeList = null;
            pNodeList_1 = null;
        
        
            pChildNodes = pNode.ChildNodes;
            // インスタンス生成
            pExtension = new SubPathEntriesExtension();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < pChildNodes.Count; j++)
            {
                pChildNode = pChildNodes[j];

                //--- Elementでなければ、continue。
                if (pChildNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                sLocalName = pChildNode.LocalName;

                if (string.Equals(sLocalName, "number_of_SubPath_extensions"))
                {
                    // Parsed as an unsigned 16-bit value and then cast to short, the type of
                    // number_of_SubPath_extensions.
                    pExtension.number_of_SubPath_extensions = (short)XmlConvert.ToUInt16(pChildNode.InnerText);
                }
                else if (string.Equals(sLocalName, "Loop_SubPath_extensions"))
                {
                    pNodeList_1 = pChildNode.ChildNodes;

                    for (k = 0; k < pNodeList_1.Count; k++)
                    {
                        pNodeList = pNodeList_1[k];

                        //--- Elementでなければ、continue。
                        if (pNodeList.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        sLocalName = pNodeList.LocalName;

                        if (string.Equals(sLocalName, "SubPath_extension"))
                        {
                            extension = this.getSubPathExtension(pNodeList);
                            // getSubPathExtension returns null for every SubPath_type other than
                            // 8, so the kept list can be shorter than the declared count; types 8
                            // then 5 give a list of one.
                            if(extension != null)
                            {
                                if (pExtension.SubPath_extension == null)
                                {
                                    // The list is created lazily and stays null when no extension
                                    // was kept.
                                    pExtension.SubPath_extension = new List<SubPath_extension>();
                                }
                                pExtension.SubPath_extension.Add(extension);
                            }
                        }
                    }   // end for(k = 0;...)
                }

            } //end for(j = 0; j < pChildNodes.Count; j++)

            return pExtension;
        }


        //---------------------------------------------------------------------
        //概 要：<SubPath_extension>を指定されたXmlNodeから解析する
        //引 数：<SubPath_extension>のあるXMLノード
        //戻り値：解析済み<SubPath_extension>
        //---------------------------------------------------------------------
        private SubPath_extension getSubPathExtension(XmlNode pNode)
        {
            // Handles one <SubPath_extension>. Only SubPath_type 8 is parsed into a SubPath, type
            // 9 is reported as unsupported, and every other type gives null. The type is checked
            // when <Select_SubPath> is met, so it must come earlier among the children to take
            // effect.
            SubPath_extension extension;
            XmlNode node = null;

            int j, k;
            XmlNodeList nodes;
            string LocalName = null;
            XmlNodeList pNodeList_2 = null;
            XmlNode pNodeList_3 = null;
            // Set only once a type-8 select block is seen; it decides whether the built object is
            // returned or discarded.
            bool sp = false;
        

            nodes = pNode.ChildNodes;
            // インスタンス生成
            extension = new SubPath_extension();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < nodes.Count; j++)
            {
                node = nodes[j];

                //--- Elementでなければ、continue。
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                LocalName = node.LocalName;

                if (string.Equals(LocalName, "SubPath_type"))
                {
                    // A later <SubPath_type> overwrites an earlier one but has no effect on a
                    // select block that has already been processed.
                    extension.SubPath_type = XmlConvert.ToByte(node.InnerText);
                }
                else if (string.Equals(LocalName, "Select_SubPath"))
                {
                    // Before <SubPath_type> has been read this test sees the value a new
                    // SubPath_extension holds, so a select block placed first is handled with that
                    // value.
                    if(extension.SubPath_type == 0x08)
                    {
                        // Marked before any <SubPath> is found, so a type-8 select block with no
                        // <SubPath> still returns the extension with SubPath left unset.
                        sp = true;
                        pNodeList_2 = node.ChildNodes;

                        for (k = 0; k < pNodeList_2.Count; k++)
                        {
                            pNodeList_3 = pNodeList_2[k];

                            //--- Elementでなければ、continue。
                            if (pNodeList_3.NodeType != XmlNodeType.Element)
                            {
                                continue;
                            }

                            //--- 属性名取り出し。
                            LocalName = pNodeList_3.LocalName;

                            if (string.Equals(LocalName, "SubPath"))
                            {
                                // A second <SubPath> in the same select block replaces the first.
                                extension.SubPath = getSubPath(pNodeList_3);
                            }
                        }	// end for()
                    }
                    else if(extension.SubPath_type == 0x09)
                    {
                        // ERR_MPLS_UNCOVER marks type 9 as a known but unsupported layout rather
                        // than broken input.
                        this.ThrowMuxErr(MuxStatusCode.ERR_MPLS_UNCOVER, "This function is a unsupport.(SubPath_type = 9)");
                    }
                }

            } //end for(j = 0; j < nodes.Count; j++)

            // A null result tells getBlockSubPathExtension to leave this extension out of its
            // list.
            if (sp == true)
            {
                return extension;
            }
            else
            {
                return null;
            }
        }

        //---------------------------------------------------------------------
        //概 要：<SubPath>を指定されたXmlNodeから解析する
        //引 数：<SubPath>のあるXMLノード
        //戻り値：解析済み<SubPath>
        //---------------------------------------------------------------------
        private SubPath getSubPath(XmlNode pNode)
        {
            // Parses an extension <SubPath>: the repeat flag, the declared SubPlayItem count and
            // the <SubPlayItem> list. Unlike getBlockSubPath, the declared count is not compared
            // with the items parsed here.
            SubPath sPath;
            XmlNode node;

            int j, k;
            XmlNodeList nodes;
            XmlNodeList nodes_1;
            XmlNode node_1;
            string LocalName;
        

            nodes = pNode.ChildNodes;
            // インスタンス生成
            sPath = new SubPath();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < nodes.Count; j++)
            {
                node = nodes[j];

                //--- Elementでなければ、continue。
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                LocalName = node.LocalName;

                if (string.Equals(LocalName, "is_repeat_SubPath"))
                {
                    sPath.is_repeat_SubPath = XmlConvert.ToBoolean(node.InnerText);
                }
                else if (string.Equals(LocalName, "number_of_SubPlayItems"))
                {
                    // The count is read as a byte, 0–255, whereas getBlockSubPath reads its count
                    // as 16-bit.
                    sPath.number_of_SubPlayItems = XmlConvert.ToByte(node.InnerText);
                }
                else if (string.Equals(LocalName, "Loop_SubPlayItem"))
                {
                    nodes_1 = node.ChildNodes;

                    for (k = 0; k < nodes_1.Count; k++)
                    {
                        node_1 = nodes_1[k];

                        //--- Elementでなければ、continue。
                        if (node_1.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        LocalName = node_1.LocalName;

                        if (string.Equals(LocalName, "SubPlayItem"))
                        {
                            // The list is built lazily, so SubPlayItem remains null when no
                            // <SubPlayItem> element exists.
                            if (sPath.SubPlayItem == null)
                            {
                                sPath.SubPlayItem = new List<SubPlayItem>();
                            }
                            sPath.SubPlayItem.Add(getSubPlayItem(node_1));
                        }
                    }	// end for(k = 0;...)
                }

            } //end for(j = 0; j < nodes.Count; j++)

            return sPath;
        }


        //---------------------------------------------------------------------
        //概 要：<SubPlayItem>を指定されたXmlNodeから解析する
        //引 数：<SubPlayItem>のあるXMLノード
        //戻り値：解析済み<SubPlayItem>
        //---------------------------------------------------------------------
        private SubPlayItem getSubPlayItem(XmlNode pNode)
        {
            // Fills a SubPlayItem for the extension path from one <SubPlayItem>, covering more
            // fields than getBlockSubPlayItem: codec id, STC id, OUT time and sync information as
            // well. No check links is_multi_Clip_entries to the presence of multi_clip_entries
            // here.
            SubPlayItem subPlayItem = null;	// <SubPlayItem>情報を持つ構造体インスタンス生成
            XmlNode pTemp = null; 	            // <SubPlayItem>を持つノード
            // j is only a loop index for the select block; its initial zero is not used for
            // anything.
            int i, j = 0;
            string LocalName =null;      // このメソッドが担当する<SubPlayItem>内のElement
            XmlNodeList pNodeList_2 = null;
            XmlNode pNodeList_3 = null;
            byte sp_connection_condition;                        // sp_connection_conditionの変換用

            // インスタンス生成
            subPlayItem = new SubPlayItem();
            XmlNodeList nodes = pNode.ChildNodes;

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < nodes.Count; i++)
            {
                pTemp = nodes[i];
                //--- Elementでなければ、continue。
                if (pTemp.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                LocalName = pTemp.LocalName;
            
                //--- もしClip_Information_file_name情報ならば
                if (string.Equals(LocalName, "Clip_Information_file_name"))
                {
                    // nodes[i] is the same node as pTemp, so this reads the element just matched.
                    subPlayItem.Clip_Information_file_name = nodes[i].InnerText;
                }
                //--- もしClip_codec_identifier情報ならば
                else if (string.Equals(LocalName, "Clip_codec_identifier"))
                {
                    subPlayItem.Clip_codec_identifier = nodes[i].InnerText;
                }
                //--- もしsp_connection_condition情報ならば
                else if (string.Equals(LocalName, "sp_connection_condition"))
                {
                    // The same mapping as elsewhere in this class: 5 and 6 choose the two
                    // divided-body modes, and every other byte becomes SP_0.
                    sp_connection_condition = XmlConvert.ToByte(pTemp.InnerText);
                    if (sp_connection_condition == 5 )
                    {
                        subPlayItem.sp_connection_condition = MuxBase.MuxConnectionMode.SP_ROUND_DIV_BODY;
                    }
                    else if (sp_connection_condition == 6)
                    {
                        subPlayItem.sp_connection_condition = MuxBase.MuxConnectionMode.SP_END_DIV_BODY;
                    }
                    else
                    {
                        subPlayItem.sp_connection_condition = MuxBase.MuxConnectionMode.SP_0;
                    }
                }
                //--- もしis_multi_Clip_entries情報ならば
                else if (string.Equals(LocalName, "is_multi_Clip_entries"))
                {
                    subPlayItem.is_multi_Clip_entries = XmlConvert.ToBoolean(pTemp.InnerText);
                }
                //--- もしref_to_STC_id情報ならば
                else if (string.Equals(LocalName, "ref_to_STC_id"))
                {
                    subPlayItem.ref_to_STC_id = XmlConvert.ToByte(pTemp.InnerText);
                }
                //--- もしSubPlayItem_IN_time情報ならば
                else if (string.Equals(LocalName, "SubPlayItem_IN_time"))
                {
                    // Parsed directly as unsigned 64-bit, so the full ulong range is accepted
                    // here, unlike the ToInt64 parse used for SubPlayItemInfo.InTime.
                    subPlayItem.SubPlayItem_IN_time = XmlConvert.ToUInt64(pTemp.InnerText);
                }
                //--- もしSubPlayItem_OUT_time情報ならば
                else if (string.Equals(LocalName, "SubPlayItem_OUT_time"))
                {
                    subPlayItem.SubPlayItem_OUT_time = XmlConvert.ToUInt64(pTemp.InnerText);
                }
                //--- もしsync_PlayItem_id情報ならば
                else if (string.Equals(LocalName, "sync_PlayItem_id"))
                {
                    // sync_PlayItem_id uses the full unsigned 16-bit range, 0–65535.
                    subPlayItem.sync_PlayItem_id = XmlConvert.ToUInt16(pTemp.InnerText);
                }
                //--- もしsync_start_PTS_of_PlayItem情報ならば
                else if (string.Equals(LocalName, "sync_start_PTS_of_PlayItem"))
                {
                    subPlayItem.sync_start_PTS_of_PlayItem = XmlConvert.ToUInt64(pTemp.InnerText);
                }
                //--- もしSelect Clip_Information_file_names情報ならば
                else if (string.Equals(LocalName, "Select_is_multi_Clip_entries"))
                {
                    //--- Select is_multi_Clip_entries属性を持つ
                    //--- <multi_clip_entries> <multi_clip_entries>のブロックで呼ばれる
                    //--- サブルーチンでSelect is_multi_Clip_entries情報を生成して
                    //--- SubPlayItemInfo にセット。
                    pNodeList_2 = pTemp.ChildNodes;
                    for (j = 0; j < pNodeList_2.Count; j++)
                    {
                        pNodeList_3 = pNodeList_2[j];
                        //--- Elementでなければ、continue。
                        if (pNodeList_3.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        //--- 属性名取り出し。
                        LocalName = pNodeList_3.LocalName;
                        //--- <multi_clip_entries>の場合
                        if (string.Equals(LocalName, "multi_clip_entries"))
                        {
                            // A later <multi_clip_entries> in the same select block replaces the
                            // earlier object.
                            subPlayItem.multi_clip_entries = this.getMultiClipEntries(pNodeList_3);
                        }
                    }

                }   // end if(string.Equals(LocalName, "Select_is_multi_Clip_entries"))
            }	// end for

            return subPlayItem;
        }


        //---------------------------------------------------------------------
        //概 要：<multi_clip_entries>を指定されたXmlNodeから解析する
        //引 数：<multi_clip_entries>のあるXMLノード
        //戻り値：解析済み<multi_clip_entries>
        //---------------------------------------------------------------------
        private multi_clip_entries getMultiClipEntries(XmlNode pNode)
        {
            // Builds a multi_clip_entries object holding the declared entry count and one
            // subClip_entry per <subClip_entry> under <Loop_subClip_entry>. The declared count is
            // stored but not checked against the list.
            multi_clip_entries pMultiClipEntries;
            XmlNode node;

            int j, k;
            XmlNodeList nodes;
            XmlNodeList nodes_1;
            XmlNode node_1;
            string LocalName;
        

            nodes = pNode.ChildNodes;
            // インスタンス生成
            pMultiClipEntries = new multi_clip_entries();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (j = 0; j < nodes.Count; j++)
            {
                node = nodes[j];

                //--- Elementでなければ、continue。
                if (node.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                //--- 属性名取り出し。
                LocalName = node.LocalName;

                if (string.Equals(LocalName, "number_of_Clip_entries"))
                {
                    // ToByte limits the declared number of clip entries to 0–255.
                    pMultiClipEntries.number_of_Clip_entries = XmlConvert.ToByte(node.InnerText);
                }
                else if (string.Equals(LocalName, "Loop_subClip_entry"))
                {
                    nodes_1 = node.ChildNodes;

                    for (k = 0; k < nodes_1.Count; k++)
                    {
                        node_1 = nodes_1[k];

                        //--- Elementでなければ、continue。
                        if (node_1.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        //--- 属性名取り出し。
                        LocalName = node_1.LocalName;

                        if (string.Equals(LocalName, "subClip_entry"))
                        {
                            if (pMultiClipEntries.subClip_entry == null)
                            {
                                // Created on the first entry, so subClip_entry stays null when the
                                // loop has no entries.
                                pMultiClipEntries.subClip_entry = new List<subClip_entry>();
                            }
                            pMultiClipEntries.subClip_entry.Add(getsubClip_entry(node_1));
                        }
                    }	// end for(k = 0;...)
                }

            } //end for(j = 0; j < nodes.Count; j++)

            return pMultiClipEntries;
        }

        //---------------------------------------------------------------------
        //概 要：<subClip_entry>を指定されたXmlNodeから解析する
        //引 数：<subClip_entry>のあるXMLノード
        //戻り値：解析済み<subClip_entry>
        //---------------------------------------------------------------------
        private subClip_entry getsubClip_entry(XmlNode pNode)
        {
            // Copies the clip file name, codec identifier and STC id of one <subClip_entry>; a
            // field whose element is absent keeps the value a new subClip_entry holds.
            int i;
            subClip_entry entry;
            XmlNodeList pNodeList = null;
            XmlNode pTemp = null;
            string LocalName;

            LocalName = null;
            // <subClip_entry>を持つノードのリスト
            pNodeList = pNode.ChildNodes;
            // インスタンス生成
            entry = new subClip_entry();

            //------------------------------
            //--- forで配列の数だけ回す。
            //------------------------------
            for (i = 0; i < pNodeList.Count; i++)
            {
                pTemp = pNodeList[i];

                //--- Elementでなければ、continue。
                if (pTemp.NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                LocalName = pTemp.LocalName;

                if (string.Equals(LocalName, "Clip_Information_file_name"))
                {
                    // pNodeList[i] is the same node as pTemp; the untrimmed InnerText becomes the
                    // file name.
                    entry.Clip_Information_file_name = pNodeList[i].InnerText;
                }
                else if (string.Equals(LocalName, "Clip_codec_identifier"))
                {
                    entry.Clip_codec_identifier = pNodeList[i].InnerText;
                }
                else if (string.Equals(LocalName, "ref_to_STC_id"))
                {
                    // The STC id must be an integer in 0–255 or ToByte throws.
                    entry.ref_to_STC_id = XmlConvert.ToByte(pTemp.InnerText);
                }

            } // end for

            return entry;
        }
    
        //---------------------------------------------------------------------
        //概 要：MoviePlayList XMLを読み込み、<MPLS>ごとにMPLSInfoを作る
        //詳 説：XMLがスキーマを指していれば検証する
        //引 数：MoviePlayList XMLファイル名
        //戻り値：void
        //---------------------------------------------------------------------
        public void LoadXml(string fileName)
        {
            // Builds the whole result: every direct <MPLS> child of the root is parsed in document
            // order, and the finished array replaces the one held from any earlier call.
            int i;
            XmlDocument doc;
            XmlNodeList pNodes;
            ArrayList pList;

            // Validation problems reach ValidationCallBack, which reports them as
            // ERR_MPLS_BREAKAGE with the validator's message.
            doc = CProjectReader.LoadValidatedXml(fileName, new ValidationEventHandler(ValidationCallBack));
            // Only the root element's direct children are scanned; <MPLS> elements nested deeper
            // are not found.
            pNodes = doc.DocumentElement.ChildNodes;
            pList = new ArrayList();
            for (i = 0; i < pNodes.Count; i++)
            {
                //--- Elementでなければ、continue。
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (string.Equals(pNodes[i].LocalName, "MPLS"))
                {
                    pList.Add(getBlockMPLS(pNodes[i]));
                }
            }
            // The array is stored only after every block has been parsed; a file without <MPLS>
            // elements leaves an empty array, not null.
            this.mpls = pList.ToArray(typeof(MPLSInfo)) as MPLSInfo[];
        }

        //---------------------------------------------------------------------
        //概 要：<MPLS>(FileName属性)を解析してMPLSInfoを返す
        //詳 説：<PlayList>(<Loop_PlayItem>,<Loop_SubPath>)、<PlayListMark>、<ExtensionData>
        //引 数：<MPLS>のXMLノード
        //戻り値：MPLSInfo
        //---------------------------------------------------------------------
        private MPLSInfo getBlockMPLS(XmlNode pNode)
        {
            // Produces one MPLSInfo from an <MPLS> element. The FileName attribute and the
            // PlayList, PlayListMark and ExtensionData sections are all optional, and a section
            // that appears twice overwrites what the first one set.
            int i, j;
            XmlNodeList pNodes;
            XmlNodeList pPlayListNodes;
            XmlAttribute pAttr;
            MPLSInfo pInfo;
            string sLocalName;

            pInfo = new MPLSInfo();
            // Attributes["FileName"] gives null when the attribute is missing, in which case
            // FileName keeps the value a new MPLSInfo holds.
            pAttr = pNode.Attributes["FileName"];
            if (pAttr != null)
            {
                pInfo.FileName = pAttr.Value;
            }
            // The three arrays start empty so callers can iterate them even when a section is
            // missing; ExtensionData gets no default and stays unset without an <ExtensionData>
            // element.
            pInfo.PlayItems = new PlayItemInfo[0];
            pInfo.SubPaths = new SubPathInfo[0];
            pInfo.PlayListMarks = new PL_MarkInfo[0];

            pNodes = pNode.ChildNodes;
            for (i = 0; i < pNodes.Count; i++)
            {
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[i].LocalName;
                if (string.Equals(sLocalName, "PlayList"))
                {
                    // Only <Loop_PlayItem> and <Loop_SubPath> are read inside <PlayList>; any
                    // other child is skipped.
                    pPlayListNodes = pNodes[i].ChildNodes;
                    for (j = 0; j < pPlayListNodes.Count; j++)
                    {
                        if (pPlayListNodes[j].NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        if (string.Equals(pPlayListNodes[j].LocalName, "Loop_PlayItem"))
                        {
                            pInfo.PlayItems = getBlockLoopPlayItem(pPlayListNodes[j]);
                        }
                        else if (string.Equals(pPlayListNodes[j].LocalName, "Loop_SubPath"))
                        {
                            pInfo.SubPaths = getBlockLoopSubPath(pPlayListNodes[j]);
                        }
                    }
                }
                else if (string.Equals(sLocalName, "PlayListMark"))
                {
                    // getBlockPlayListMark falls back to an empty array, so PlayListMarks stays
                    // non-null when the loop is missing.
                    pInfo.PlayListMarks = getBlockPlayListMark(pNodes[i]);
                }
                else if (string.Equals(sLocalName, "ExtensionData"))
                {
                    // The returned object is always created, though its data_block list may still
                    // be null.
                    pInfo.ExtensionData = getBlockPL_ExtensionData(pNodes[i]);
                }
            }
            return pInfo;
        }

        //---------------------------------------------------------------------
        //概 要：<PlayItem>を解析してPlayItemInfoを返す
        //詳 説：マルチアングルは<Select_is_multi_angle>下の<Loop_angle>
        //引 数：<PlayItem>のXMLノード
        //戻り値：PlayItemInfo
        //---------------------------------------------------------------------
        private PlayItemInfo getBlockPlayItem(XmlNode pNode)
        {
            // Fills a PlayItemInfo from one <PlayItem>: clip file name, multi-angle flag,
            // connection condition, IN and OUT times, and the angle clip names under
            // <Select_is_multi_angle>. Children may come in any order, and a repeated element
            // overwrites the earlier value.
            int i, j;
            XmlNodeList pNodes;
            XmlNodeList pAngleNodes;
            PlayItemInfo pItemInfo;
            string sLocalName;
            byte connection_condition;

            pItemInfo = new PlayItemInfo();
            pNodes = pNode.ChildNodes;
            for (i = 0; i < pNodes.Count; i++)
            {
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }

                sLocalName = pNodes[i].LocalName;
                if (string.Equals(sLocalName, "Clip_Information_file_name"))
                {
                    pItemInfo.ClipInfoFileName = pNodes[i].InnerText;
                }
                else if (string.Equals(sLocalName, "is_multi_angle"))
                {
                    // ToBoolean accepts "true", "false", "1" or "0"; the flag is stored without
                    // being checked against the angle list.
                    pItemInfo.IsMultiAngle = XmlConvert.ToBoolean(pNodes[i].InnerText);
                }
                else if (string.Equals(sLocalName, "connection_condition"))
                {
                    // 5 maps to SP_ROUND_DIV_BODY, 6 to SP_END_DIV_BODY, and every other value to
                    // SP_0, the same rule used for sub play items.
                    connection_condition = XmlConvert.ToByte(pNodes[i].InnerText);
                    if (connection_condition == 5)
                    {
                        pItemInfo.ConnectionCondition = MuxConnectionMode.SP_ROUND_DIV_BODY;
                    }
                    else if (connection_condition == 6)
                    {
                        pItemInfo.ConnectionCondition = MuxConnectionMode.SP_END_DIV_BODY;
                    }
                    else
                    {
                        pItemInfo.ConnectionCondition = MuxConnectionMode.SP_0;
                    }
                }
                else if (string.Equals(sLocalName, "IN_time"))
                {
                    // Both times are parsed as signed 64-bit values before the cast, so the text
                    // must fit the range of long.
                    pItemInfo.InTime = (ulong)XmlConvert.ToInt64(pNodes[i].InnerText);
                }
                else if (string.Equals(sLocalName, "OUT_time"))
                {
                    pItemInfo.OutTime = (ulong)XmlConvert.ToInt64(pNodes[i].InnerText);
                }
                else if (string.Equals(sLocalName, "Select_is_multi_angle"))
                {
                    pAngleNodes = pNodes[i].ChildNodes;
                    for (j = 0; j < pAngleNodes.Count; j++)
                    {
                        if (pAngleNodes[j].NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }
                        if (string.Equals(pAngleNodes[j].LocalName, "Loop_angle"))
                        {
                            // A later <Loop_angle> inside the same select block replaces the names
                            // gathered from an earlier one.
                            pItemInfo.AngleClipFileNames = getBlockLoop_angle(pAngleNodes[j]);
                        }
                    }
                }
            }
            return pItemInfo;
        }

        //---------------------------------------------------------------------
        //概 要：<multi_clip_entries>下の<Loop_subClip_entry>からClip名の配列を作る
        //引 数：<multi_clip_entries>のXMLノード
        //戻り値：Clip_Information_file_name の配列
        //---------------------------------------------------------------------
        private string[] getBlockMultiClipEntries(XmlNode pNode)
        {
            // Returns the file names of the first <Loop_subClip_entry> under <multi_clip_entries>,
            // or an empty array when there is none; an empty result makes getBlockSubPlayItem
            // report an error if the multi-clip flag is true.
            int i;
            XmlNodeList pNodes;

            pNodes = pNode.ChildNodes;
            for (i = 0; i < pNodes.Count; i++)
            {
                if (pNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                if (string.Equals(pNodes[i].LocalName, "Loop_subClip_entry"))
                {
                    // Returning inside the loop means any further <Loop_subClip_entry> siblings
                    // are ignored.
                    return getBlockLoopSubClipEntry(pNodes[i]);
                }
            }
            return new string[0];
        }
    }
}
