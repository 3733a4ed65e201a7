// Stand-in for the native UDF allocation / disc-image writer (FSComp).
// DB_Allocation lists the DB files in DB_output_dir and each clip's <ClipFileName>.m2ts in the stream
// directory named by the FS descriptor XML (<FSDescriptor><StreamDir/><ImageFile/></FSDescriptor>);
// CreateImage writes the image file named there: per file a line "name size\n", then its bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

using MuxBase;
using MuxCommon;
using MuxParamReader;

namespace FsTypes
{
	/// <summary>配置するファイル 1 つ</summary>
	public class FsAllocEntry
	{
		public string Name;
		public string Path;
		public long Size;
	}
}

namespace FSComp
{
	using FsTypes;

	public class CFSComp : Stubs.CStubWorker
	{
		private FSParameter m_Param;
		// 配置したファイル (DB_Allocation の結果)
		private List<FsAllocEntry> m_Entries;

		public CFSComp(ErrorDelegate ed, WarningDelegate wd)
			: base(ed, wd, MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION)
		{
		}

		internal bool SetFSParameter(FSParameter fsParam)
		{
			m_Param = fsParam;
			return true;
		}

		// DB ファイルと .m2ts を配置する (ワーカーで)
		public bool DB_Allocation()
		{
			Start("", delegate
			{
				if (Allocate())
				{
					Done();
				}
			});
			return true;
		}

		// イメージファイルを書く (ワーカーで)。配置がまだなら先に配置する
		public bool CreateImage()
		{
			Start("", delegate
			{
				if ((m_Entries != null || Allocate()) && WriteImage())
				{
					Done();
				}
			});
			return true;
		}

		// FS 記述 XML の要素の値
		private string Descriptor(string name)
		{
			if (!File.Exists(m_Param.FsXmlPath))
			{
				Fail(MuxStatusCode.ERR_FILE_NOT_FOUND, m_Param.FsXmlPath);
				return null;
			}
			XmlDocument doc = new XmlDocument();
			doc.Load(m_Param.FsXmlPath);
			return doc.DocumentElement[name].InnerText;
		}

		// 配置するファイルを並べる。エラー・中止なら false
		private bool Allocate()
		{
			string streamDir = Descriptor("StreamDir");
			if (streamDir == null)
			{
				return false;
			}
			string dbDir = m_Param.DBParam.DB_output_dir;
			List<string> files = new List<string>();
			files.Add(Path.Combine(dbDir, "index.bdmv"));
			files.Add(Path.Combine(dbDir, "MovieObject.bdmv"));
			foreach (MPLSInfo mpls in m_Param.DBParam.mpls)
			{
				files.Add(Path.Combine(dbDir, mpls.FileName + ".mpls"));
			}
			foreach (DbInformation_SeenFromClip clip in m_Param.clip)
			{
				files.Add(Path.Combine(dbDir, clip.ClipFileName + ".clpi"));
			}
			foreach (DbInformation_SeenFromClip clip in m_Param.clip)
			{
				files.Add(Path.Combine(streamDir, clip.ClipFileName + ".m2ts"));
			}

			List<FsAllocEntry> entries = new List<FsAllocEntry>();
			foreach (string file in files)
			{
				FsAllocEntry entry = new FsAllocEntry();
				entry.Name = Path.GetFileName(file);
				entry.Path = file;
				if (!Next(entry.Name))
				{
					return false;
				}
				if (!File.Exists(file))
				{
					Fail(MuxStatusCode.ERR_FILE_NOT_FOUND, file);
					return false;
				}
				entry.Size = new FileInfo(file).Length;
				entries.Add(entry);
				Report(entry.Name, -1);
			}
			m_Entries = entries;
			return true;
		}

		// イメージ: ファイルごとに "名前 サイズ" の行とその中身
		private bool WriteImage()
		{
			string image = Descriptor("ImageFile");
			if (image == null)
			{
				return false;
			}
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(image)));
			using (FileStream fs = new FileStream(image, FileMode.Create))
			{
				foreach (FsAllocEntry entry in m_Entries)
				{
					if (!Next(entry.Name))
					{
						return false;
					}
					byte[] head = Encoding.UTF8.GetBytes(entry.Name + " " + entry.Size + "\n");
					fs.Write(head, 0, head.Length);
					byte[] data = File.ReadAllBytes(entry.Path);
					fs.Write(data, 0, data.Length);
					Report(entry.Name, -1);
				}
			}
			return true;
		}
	}
}
