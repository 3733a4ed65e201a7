using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ctrl;
using MuxCommon;
using MuxCtrl;
using MuxParamReader;
using Xunit;

namespace MUX_DotNet.Tests
{
	/// <summary>The DB and FS stages, driven as CCtrl_ProcThread drives them.</summary>
	public class DBFSTests
	{
		/// <summary>
		/// The sample's 2 play lists and 4 clips give 2 + 2 + 4 = 8 database files. The tests
		/// compare sorted sets, so the order here does not matter.
		/// </summary>
		static readonly string[] DbFiles = { "index.bdmv", "MovieObject.bdmv", "00001.mpls", "00002.mpls",
			"00001.clpi", "00002.clpi", "00003.clpi", "00004.clpi" };
		/// <summary>
		/// Clip base names. Each one has a .clpi in DbFiles and a .m2ts under out/STREAM.
		/// </summary>
		static readonly string[] Clips = { "00001", "00002", "00003", "00004" };

		/// <summary>Copies the sample, applies an edit to project.xml, reads it.</summary>
		static CParamReader Load(string from = null, string to = null)
		{
			Sample.Copy();
			// Replaces every occurrence in the whole file, so from must be specific enough to hit
			// only the intended spot, for example "<FS_process>true".
			if (from != null) File.WriteAllText("project.xml", File.ReadAllText("project.xml").Replace(from, to));
			// The lambda answers every callback with 0.
			CParamReader reader = new CParamReader(w => 0);
			reader.LoadXml("project.xml");
			return reader;
		}

		/// <summary>Calls CallNextFunc until the stage leaves COMP_STS_NORMAL; keeps each status.</summary>
		static CompStatus Run(CCtrl_CompBase stage, List<StatusMsg> msgs)
		{
			CompStatus sts;
			// A do-while loop, so a stage that ends on its first call still has its status
			// recorded. msgs.Last() is then the terminal status that the asserts read.
			do
			{
				sts = stage.CallNextFunc();
				StatusMsg m = new StatusMsg();
				stage.GetStatus(ref m);
				msgs.Add(m);
			} while (sts == CompStatus.COMP_STS_NORMAL);
			return sts;
		}

		static CompStatus RunDB(CParamReader reader, List<StatusMsg> msgs)
		{
			return Run(new CCtrl_DBComp(reader.CreateDBParameter(), w => 0), msgs);
		}

		static CompStatus RunFS(CParamReader reader, List<StatusMsg> msgs)
		{
			// The two flags from project.xml select the FS work. With FS_process false, the stage
			// allocates but writes no image.
			return Run(new CCtrl_FSComp(reader.CreateFSParameter(), reader.GetDBAllocateProcessFlag(),
				reader.GetFSProcessFlag(), w => 0), msgs);
		}

		static void FakeStreams()
		{
			Directory.CreateDirectory("out/STREAM");
			// The content differs per clip, for example "ts of 00001" (11 bytes), so the image
			// check can tell the streams apart.
			foreach (string c in Clips) File.WriteAllText("out/STREAM/" + c + ".m2ts", "ts of " + c);
		}

		[Fact]
		public void DbStage_WritesEachDatabaseFileIntoDbOutputDir()
		{
			List<StatusMsg> msgs = new List<StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_COMPLETE, RunDB(Load(), msgs));
			// Exact set equality: any extra or missing file in out/BDMV fails the test.
			Assert.Equal(DbFiles.OrderBy(f => f), Directory.GetFiles("out/BDMV").Select(Path.GetFileName).OrderBy(f => f));
			// Different contents show that each play list and each clip gets its own content
			// rather than a shared one.
			Assert.NotEqual(File.ReadAllText("out/BDMV/00001.mpls"), File.ReadAllText("out/BDMV/00002.mpls"));
			Assert.NotEqual(File.ReadAllText("out/BDMV/00001.clpi"), File.ReadAllText("out/BDMV/00002.clpi"));
			Assert.Equal(MuxStatusCode.MUXSTCD_DBC_END, msgs.Last().StatusNum);
		}

		[Fact]
		public void DbStage_MissingIndexTableXml_EndsWithError()
		{
			CParamReader reader = Load();
			// Deleted after loading, so reading project.xml still succeeds and the DB stage itself
			// reports the missing file under its relative name, index.xml.
			File.Delete("index.xml");
			List<StatusMsg> msgs = new List<StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_ERROR, RunDB(reader, msgs));
			Assert.Equal(MessageType.MSGTYPE_ERROR, msgs.Last().MsgType);
			Assert.Equal(MuxStatusCode.ERR_FILE_NOT_FOUND, msgs.Last().StatusNum);
			Assert.Equal("index.xml", msgs.Last().pFileName);
		}

		[Fact]
		public void FsStage_WritesImageHoldingDbFilesAndStreams()
		{
			CParamReader reader = Load();
			FakeStreams();
			// The DB output must exist first; otherwise the FS stage stops with ERR_FILE_NOT_FOUND
			// on the first DB file.
			RunDB(reader, new List<StatusMsg>());
			List<StatusMsg> msgs = new List<StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_COMPLETE, RunFS(reader, msgs));
			Assert.Equal(MuxStatusCode.MUXSTCD_FSC_END, msgs.Last().StatusNum);

			// image: "name size\n" then the bytes, per file
			byte[] img = File.ReadAllBytes("out/disc.img");
			List<string> names = new List<string>();
			// Walks the image one record at a time. Suppose a record "index.bdmv 120\n" starts at
			// pos 0: the header is 14 bytes, so nl = 14, the content is bytes 15 to 134, and the
			// next record starts at 14 + 1 + 120 = 135.
			for (int pos = 0; pos < img.Length;)
			{
				int nl = System.Array.IndexOf(img, (byte)'\n', pos);
				// Split(' ') works because no name contains a space: head[0] is the name and
				// head[1] is the decimal size.
				string[] head = Encoding.UTF8.GetString(img, pos, nl - pos).Split(' ');
				int size = int.Parse(head[1]);
				// Only the .m2ts files come from the stream directory; every other file comes from
				// the DB output directory.
				string path = head[0].EndsWith(".m2ts") ? "out/STREAM/" + head[0] : "out/BDMV/" + head[0];
				Assert.Equal(File.ReadAllBytes(path), img.Skip(nl + 1).Take(size).ToArray());
				names.Add(head[0]);
				pos = nl + 1 + size;
			}
			// The image must hold exactly these 12 files, once each, in any order; a duplicate or
			// a missing entry fails the test.
			Assert.Equal(DbFiles.Concat(Clips.Select(c => c + ".m2ts")).OrderBy(f => f), names.OrderBy(f => f));
		}

		[Fact]
		public void FsStage_WithFsProcessFalse_AllocatesAndWritesNoImage()
		{
			CParamReader reader = Load("<FS_process>true", "<FS_process>false");
			FakeStreams();
			RunDB(reader, new List<StatusMsg>());
			List<StatusMsg> msgs = new List<StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_COMPLETE, RunFS(reader, msgs));
			// Every allocated file produces a status with Perc -1 when it is done. A -1 status for
			// the last stream, 00004.m2ts, shows that allocation reached the end of the list.
			Assert.Contains(msgs, m => m.StatusNum == MuxStatusCode.MUXSTCD_FSC_DB_ALLOCATION && m.pFileName == "00004.m2ts" && m.Perc == -1);
			Assert.False(File.Exists("out/disc.img"));
		}

		[Fact]
		public void FsStage_MissingStream_EndsWithErrorNamingIt()
		{
			CParamReader reader = Load();
			// FakeStreams is not called, so the DB files are found but the first stream looked up,
			// 00001.m2ts, is absent.
			RunDB(reader, new List<StatusMsg>());
			List<StatusMsg> msgs = new List<StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_ERROR, RunFS(reader, msgs));
			Assert.Equal(MuxStatusCode.ERR_FILE_NOT_FOUND, msgs.Last().StatusNum);
			// Built with Path.Combine, as the FS stage builds it, so the separator matches the
			// platform.
			Assert.Equal(Path.Combine("out/STREAM", "00001.m2ts"), msgs.Last().pFileName);
		}
	}
}
