/*
 * Drives CCtrl_TSComp step by step with the sample's parameters, then checks the .m2ts files it
 * writes and the status after each step. Run and AssertM2tsFiles are shared with RemoteTSTests,
 * which passes a server list where these tests pass null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MuxCtrl;
using MuxParamReader;
using Xunit;

namespace MUX_DotNet.Tests
{
	public class TSCompTests
	{
		// Each clip's .m2ts and its ES files, in the CLIP descriptor's order.
		static readonly string[][] Clips =
		{
			new[] { "00001", "es/00001_video.264", "es/00001_audio.ac3" },
			new[] { "00002", "es/00002_video.264" },
			new[] { "00003", "es/00003_video.264", "es/00003_audio.ac3" },
			new[] { "00004", "es/00004_video.mvc" },
		};

		/// <summary>Runs the TS stage of the sample to its end, keeping the status after each step.</summary>
		internal static CompStatus Run(CCtrl_TSComp.TSRemoteStruct servers, List<Ctrl.StatusMsg> statuses)
		{
			CParamReader reader = new CParamReader(w => 0);
			reader.LoadXml("project.xml");
			CCtrl_TSComp ts = new CCtrl_TSComp(reader, w => 0, servers);
			Assert.True(ts.CCtrl_TSCompInit());
			CompStatus st;
			do
			{
				// Every step's status is kept, the final one included, so callers can see where
				// the run stopped.
				st = ts.CallNextFunc();
				Ctrl.StatusMsg sm = new Ctrl.StatusMsg();
				ts.GetStatus(ref sm);
				statuses.Add(sm);
			} while (st == CompStatus.COMP_STS_NORMAL);
			ts.Termination(5000);
			return st;
		}

		internal static void AssertM2tsFiles()
		{
			foreach (string[] clip in Clips)
			{
				byte[] expected = clip.Skip(1).SelectMany(File.ReadAllBytes).ToArray();
				Assert.Equal(expected, File.ReadAllBytes(Path.Combine("out/STREAM", clip[0] + ".m2ts")));
			}
		}

		[Fact]
		public void WritesEachClipFromItsEsFiles_BaseViewAfterItsPair()
		{
			Sample.Copy();
			var statuses = new List<Ctrl.StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_COMPLETE, Run(null, statuses));
			AssertM2tsFiles();
			Assert.Equal(MuxCommon.MuxStatusCode.MUXSTCD_TSC_END, statuses.Last().StatusNum);
			// The test reads the 00004 status with Perc -1 as 00004 being done; it must come
			// before any status that names 00003.
			int pairDone = statuses.FindIndex(s => s.pFileName != null && s.pFileName.Contains("00004") && s.Perc == -1);
			int baseSeen = statuses.FindIndex(s => s.pFileName != null && s.pFileName.Contains("00003"));
			Assert.True(pairDone >= 0 && pairDone < baseSeen, pairDone + " " + baseSeen);
		}

		[Fact]
		public void MissingEsFileEndsWithErrorNamingIt()
		{
			Sample.Copy();
			// Deleting one of 00002's ES files must stop the run with an error that names that
			// file.
			File.Delete("es/00002_video.264");
			var statuses = new List<Ctrl.StatusMsg>();
			Assert.Equal(CompStatus.COMP_STS_ERROR, Run(null, statuses));
			Ctrl.StatusMsg last = statuses.Last();
			Assert.Equal(Ctrl.MessageType.MSGTYPE_ERROR, last.MsgType);
			Assert.Equal(MuxCommon.MuxStatusCode.ERR_FILE_NOT_FOUND, last.StatusNum);
			Assert.Contains("00002_video.264", last.pFileName);
		}
	}
}
