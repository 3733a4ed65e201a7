/*
 * Runs the TS stage against RemoteTSServer.exe processes, one per loopback port, started in the
 * sample copy and watched through their standard output. One test has two servers make the
 * streams, then checks the files and that each server printed an M2TS line. The other points
 * CCtrl_Main at a port where nothing listens and expects a single connect error.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MuxCtrl;
using Xunit;

namespace MUX_DotNet.Tests
{
	public class RemoteTSTests
	{
		static int FreePort()
		{
			// Port 0 lets the system choose a free port, which is read back and released so a
			// server can take it.
			TcpListener l = new TcpListener(IPAddress.Loopback, 0);
			l.Start();
			int port = ((IPEndPoint)l.LocalEndpoint).Port;
			l.Stop();
			return port;
		}

		static CCtrl_TSComp.TSRemoteStruct Servers(params int[] ports)
		{
			var rs = new CCtrl_TSComp.TSRemoteStruct { clientName = "tests", tsServerInfo = new CCtrl_TSComp.TSServerStruct[ports.Length] };
			for (int i = 0; i < ports.Length; i++)
			{
				rs.tsServerInfo[i] = new CCtrl_TSComp.TSServerStruct { serverName = "127.0.0.1", port = ports[i] };
			}
			return rs;
		}

		/// <summary>Starts the server stand-in in the sample dir; its output lines go to lines.</summary>
		static Process StartServer(int port, List<string> lines)
		{
			string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RemoteTSServer.exe");
			// Under Mono the exe is run through the mono command, with its quoted path as the
			// first argument.
			bool mono = Type.GetType("Mono.Runtime") != null;
			var p = new Process();
			p.StartInfo = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "127.0.0.1 " + port)
			{
				UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = Environment.CurrentDirectory,
			};
			var ready = new ManualResetEvent(false);
			// A null Data marks the end of output and is skipped; the first line containing
			// "ready" releases the wait below.
			p.OutputDataReceived += (s, e) => { if (e.Data == null) return; lock (lines) lines.Add(e.Data); if (e.Data.Contains("ready")) ready.Set(); };
			p.Start();
			p.BeginOutputReadLine();
			Assert.True(ready.WaitOne(30000), "server not ready");
			return p;
		}

		[Fact]
		public void TwoServersMakeEachClip()
		{
			Sample.Copy();
			var linesA = new List<string>();
			var linesB = new List<string>();
			int portA = FreePort(), portB = FreePort();
			// b starts as null so the finally block can tell whether the second server was
			// started.
			Process a = StartServer(portA, linesA), b = null;
			try
			{
				b = StartServer(portB, linesB);
				Assert.Equal(CompStatus.COMP_STS_COMPLETE, TSCompTests.Run(Servers(portA, portB), new List<Ctrl.StatusMsg>()));
				TSCompTests.AssertM2tsFiles();
				lock (linesA) Assert.Contains(linesA, l => l.StartsWith("M2TS"));
				lock (linesB) Assert.Contains(linesB, l => l.StartsWith("M2TS"));
			}
			finally
			{
				a.Kill();
				if (b != null) b.Kill();
			}
		}

		[Fact]
		public void ServerNotListening_EndsRunWithErrorMessage()
		{
			Sample.Copy();
			var msgs = new List<Ctrl.StatusMsg>();
			var end = new ManualResetEvent(false);
			var main = new Ctrl.CCtrl_Main();
			// FreePort hands back a released port with no listener, so the connect must fail.
			main.SetTSServer(new[] { "127.0.0.1" }, new[] { FreePort() }, "tests");
			Assert.True(main.Start("project.xml", (Ctrl.MuxEvent)0x07FF, m =>
			{
				lock (msgs) msgs.Add(m);
				if (m.MsgType == Ctrl.MessageType.MSGTYPE_ERROR || m.StatusNum == MuxCommon.MuxStatusCode.MUXSTCD_MUX_END) end.Set();
				return 0;
			}));
			// The 30 s limit catches a run that never reports the failed connect.
			Assert.True(end.WaitOne(30000), "hangs");
			lock (msgs) Assert.Equal(MuxCommon.MuxStatusCode.ERR_RTS_CONNECT, Assert.Single(msgs, m => m.MsgType == Ctrl.MessageType.MSGTYPE_ERROR).StatusNum);
		}
	}
}
