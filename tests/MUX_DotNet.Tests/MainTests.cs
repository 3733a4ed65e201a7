/*
 * Runs CCtrl_Main end to end on a fresh copy of the sample project, collecting every StatusMsg
 * through the start callback. Run blocks until an error or MUX_END arrives. It can instead hand
 * the live controller and the message list to a delegate that cancels, pauses or resumes the run.
 * Tests then check the message order and kinds and which output files exist.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ctrl;
using MuxCommon;
using Xunit;

namespace MUX_DotNet.Tests
{
	public class MainTests
	{
		/// <summary>
		/// The mask passed when a test wants the run's full set of messages; FullRun relies on it
		/// to get TSC progress messages.
		/// </summary>
		const MuxEvent All = (MuxEvent)0x07FF;

		/// <summary>Starts a run of the sample copy; returns when the end or an error has arrived.</summary>
		static List<StatusMsg> Run(string project, MuxEvent mask, System.Action<CCtrl_Main, List<StatusMsg>> during = null)
		{
			// The callback can add from another thread than the test's, so msgs is locked on each
			// add, in WaitFor and in the pause check.
			List<StatusMsg> msgs = new List<StatusMsg>();
			ManualResetEvent end = new ManualResetEvent(false);
			CCtrl_Main main = new CCtrl_Main();
			Assert.True(main.Start(project, mask, delegate (StatusMsg m)
			{
				lock (msgs) msgs.Add(m);
				// An error counts as an end too; otherwise a failed run would sit until the 60 s
				// WaitOne times out.
				if (m.MsgType == MessageType.MSGTYPE_ERROR || m.StatusNum == MuxStatusCode.MUXSTCD_MUX_END) end.Set();
				return 0;
			}));
			// With a delegate, Run does not wait on end at all: it returns when the delegate
			// returns, so the delegate must wait for whatever is checked afterwards.
			if (during != null) during(main, msgs);
			else Assert.True(end.WaitOne(60000));
			return msgs;
		}

		static bool WaitFor(List<StatusMsg> msgs, MuxStatusCode code)
		{
			// Polls up to 600 times at 50 ms, about 30 s, for a message with the code and a
			// non-empty file name.
			for (int i = 0; i < 600; i++, Thread.Sleep(50))
				lock (msgs) if (msgs.Any(m => m.StatusNum == code && m.pFileName != null && m.pFileName.Length > 0)) return true;
			return false;
		}

		[Fact]
		public void GetStatusString_GivesEachCodesMessage()
		{
			CCtrl_Main main = new CCtrl_Main();
			Assert.Equal("MUX completed", main.GetStatusString(MuxStatusCode.MUXSTCD_MUX_END));
			Assert.Equal("Disk overflow", main.GetStatusString(MuxStatusCode.ERR_DISK_OVERFLOW));
		}

		[Fact]
		public void GetVersionString_IsTheBuildFileVersion()
		{
			Assert.Equal("1.0.3.0", CCtrl_Main.GetVersionString());
		}

		[Fact]
		public void FullRun_MakesStreamsDatabaseAndImage_EndLast()
		{
			Sample.Copy();
			List<StatusMsg> msgs = Run("project.xml", All);
			Assert.Equal(MuxStatusCode.MUXSTCD_MUX_END, msgs.Last().StatusNum);
			Assert.DoesNotContain(msgs, m => m.MsgType == MessageType.MSGTYPE_ERROR);
			foreach (string clip in new[] { "00001", "00002", "00003", "00004" })
			{
				Assert.True(File.Exists("out/STREAM/" + clip + ".m2ts"));
				Assert.True(File.Exists("out/BDMV/" + clip + ".clpi"));
			}
			Assert.True(File.Exists("out/BDMV/index.bdmv"));
			Assert.True(File.Exists("out/disc.img"));
			Assert.Contains(msgs, m => m.StatusNum == MuxStatusCode.MUXSTCD_TSC_PROGRESS && m.Perc == -1);
		}

		[Fact]
		public void StageDoneMask_SendsNoFileMessages()
		{
			Sample.Copy();
			MuxEvent mask = MuxEvent.S_PROC_DONE_TS | MuxEvent.S_PROC_DONE_DB | MuxEvent.S_PROC_DONE_FS | MuxEvent.S_DONE_MUX;
			List<StatusMsg> msgs = Run("project.xml", mask);
			// Distinct keeps first-appearance order, so this checks both that only these four
			// codes came and that they came in TS, DB, FS, MUX order.
			Assert.Equal(new[] { MuxStatusCode.MUXSTCD_TSC_END, MuxStatusCode.MUXSTCD_DBC_END, MuxStatusCode.MUXSTCD_FSC_END, MuxStatusCode.MUXSTCD_MUX_END },
				msgs.Select(m => m.StatusNum).Distinct().ToArray());
		}

		[Fact]
		public void NoDBProcess_RunsNoDBStage()
		{
			Sample.Copy();
			// Turns two process flags off in the project file; the run must still end with
			// MUX_END.
			File.WriteAllText("project.xml", File.ReadAllText("project.xml").Replace("<FS_process>true", "<FS_process>false")
				.Replace("<Execute_process>true", "<Execute_process>false"));
			List<StatusMsg> msgs = Run("project.xml", All);
			Assert.Equal(MuxStatusCode.MUXSTCD_MUX_END, msgs.Last().StatusNum);
			Assert.DoesNotContain(msgs, m => m.StatusNum == MuxStatusCode.MUXSTCD_DBC_END);
			Assert.False(Directory.Exists("out/BDMV"));
		}

		[Fact]
		public void Cancel_DuringTS_EndsWithoutEndOrImage()
		{
			Sample.Copy();
			List<StatusMsg> msgs = Run("project.xml", All, delegate (CCtrl_Main main, List<StatusMsg> got)
			{
				// Cancelling only after a TS progress message with a file name means the cancel
				// lands while streams are being written.
				Assert.True(WaitFor(got, MuxStatusCode.MUXSTCD_TSC_PROGRESS));
				Assert.True(main.Cancel());
			});
			Assert.DoesNotContain(msgs, m => m.StatusNum == MuxStatusCode.MUXSTCD_MUX_END);
			Assert.False(File.Exists("out/disc.img"));
		}

		[Fact]
		public void Pause_HoldsProgressUntilResume()
		{
			Sample.Copy();
			List<StatusMsg> msgs = Run("project.xml", All, delegate (CCtrl_Main main, List<StatusMsg> got)
			{
				Assert.True(WaitFor(got, MuxStatusCode.MUXSTCD_TSC_PROGRESS));
				Assert.True(main.Pause());
				// The 800 ms lets messages already under way arrive before the count is taken; the
				// next 1500 ms must add none.
				Thread.Sleep(800);
				int held;
				lock (got) held = got.Count;
				Thread.Sleep(1500);
				lock (got) Assert.Equal(held, got.Count);
				Assert.True(main.Resume());
				// Waits up to 1200 × 50 ms, 60 s, for MUX_END, since Run does not wait when given
				// a delegate.
				for (int i = 0; i < 1200 && !got.Any(m => m.StatusNum == MuxStatusCode.MUXSTCD_MUX_END); i++) Thread.Sleep(50);
			});
			Assert.Equal(MuxStatusCode.MUXSTCD_MUX_END, msgs.Last().StatusNum);
		}

		[Fact]
		public void MissingClipDescriptor_ReachesCallbackAsError()
		{
			Sample.Copy();
			File.Delete("clip.xml");
			List<StatusMsg> msgs = Run("project.xml", All);
			// The error must be the only message: no status comes before it.
			StatusMsg err = Assert.Single(msgs);
			Assert.Equal(MessageType.MSGTYPE_ERROR, err.MsgType);
		}
	}
}
