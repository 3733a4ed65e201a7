// Stand-in for the native BD database writer (DBComp): writes one file per analysed XML
// into the output path, named for its BD file (index.bdmv, MovieObject.bdmv, <play list>.mpls,
// <CLPI>.clpi), on a worker thread. The content is computed from the input: the XML's text, the
// CLPI element of each clip, the play items and sub paths of each play list.
using System;
using System.IO;
using System.Text;
using System.Xml;

using MuxBase;
using MuxCommon;
using MuxParamReader;

namespace DBComp
{
	public class CDBComp : Stubs.CStubWorker
	{
		private string m_OutputPath;
		private MPLSInfo[] m_MplsList;

		// 解析中の XML とその種別
		private string m_XmlFileName;
		private DBFileType m_FileType;

		public CDBComp(ErrorDelegate ed, WarningDelegate wd)
			: base(ed, wd, MuxStatusCode.MUXSTCD_DBC_START)
		{
		}

		// 中間ファイルのディレクトリ
		public bool SetAuiPath(string auiPath)
		{
			Directory.CreateDirectory(auiPath);
			return true;
		}

		public bool SetOutputPath(string outputPath)
		{
			m_OutputPath = outputPath;
			return true;
		}

		public bool SetMoviePlayLists(MPLSInfo[] mplsList)
		{
			m_MplsList = mplsList;
			return true;
		}

		// XML を解析して DB ファイルを書く (ワーカーで)
		internal bool AnalyzeXmlFile(string xmlFileName, DBFileType fileType)
		{
			m_XmlFileName = xmlFileName;
			m_FileType = fileType;
			Start(xmlFileName, Analyze);
			return true;
		}

		// 前回の解析を忘れる
		public bool Clean()
		{
			Reset();
			m_XmlFileName = null;
			return true;
		}

		private void Analyze()
		{
			string xml = m_XmlFileName;
			if (!File.Exists(xml))
			{
				Fail(MuxStatusCode.ERR_FILE_NOT_FOUND, xml);
				return;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(xml);
			Directory.CreateDirectory(m_OutputPath);

			switch (m_FileType)
			{
			case DBFileType.typeIndexTable:
				if (!Write("index.bdmv", doc.DocumentElement.OuterXml)) return;
				break;
			case DBFileType.typeMovieObject:
				if (!Write("MovieObject.bdmv", doc.DocumentElement.OuterXml)) return;
				break;
			case DBFileType.typeMoviePlayList:
				foreach (MPLSInfo mpls in m_MplsList)
				{
					if (!Write(mpls.FileName + ".mpls", PlayListText(mpls))) return;
				}
				break;
			case DBFileType.typeCLIPDescriptor:
				foreach (XmlElement e in doc.GetElementsByTagName("*"))
				{
					if (e.LocalName == "CLPI" && !Write(e.GetAttribute("FileName") + ".clpi", e.OuterXml)) return;
				}
				break;
			}
			Done();
		}

		// プレイリストの中身: PlayItem と SubPath ごとに 1 行
		private static string PlayListText(MPLSInfo mpls)
		{
			StringBuilder sb = new StringBuilder();
			foreach (PlayItemInfo pi in mpls.PlayItems)
			{
				sb.AppendFormat("PlayItem {0} {1} {2} {3}\n", pi.ClipInfoFileName, pi.InTime, pi.OutTime, (int)pi.ConnectionCondition);
			}
			if (mpls.SubPaths != null)
			{
				foreach (SubPathInfo sp in mpls.SubPaths)
				{
					foreach (SubPlayItemInfo spi in sp.SubPlayItems)
					{
						sb.AppendFormat("SubPlayItem {0} {1} {2}\n", sp.SubPathType, spi.ClipInfoFileName, spi.InTime);
					}
				}
			}
			return sb.ToString();
		}

		// 1 ファイルを書く。中止なら false
		private bool Write(string name, string text)
		{
			if (!Next(name))
			{
				return false;
			}
			File.WriteAllText(Path.Combine(m_OutputPath, name), text);
			Report(name, -1);
			return true;
		}
	}
}
