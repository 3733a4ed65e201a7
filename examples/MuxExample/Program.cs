// Runs a MUX job from a project XML through Ctrl.CCtrl_Main with all events and prints each message.
// Usage: mono MuxExample.exe [sample folder (default examples/sample)] [project XML (default project.xml)]
using System;
using System.Threading;
using Ctrl;
using MuxCommon;

static class Program
{
	static int Main(string[] args)
	{
		Environment.CurrentDirectory = args.Length > 0 ? args[0] : "examples/sample";
		string project = args.Length > 1 ? args[1] : "project.xml";
		ManualResetEvent end = new ManualResetEvent(false);
		int rc = 1;
		MuxEvent all = (MuxEvent)0x07FF;

		CCtrl_Main main = new CCtrl_Main();
		Console.WriteLine("MUX_DotNet " + CCtrl_Main.GetVersionString());
		main.Start(project, all, delegate (StatusMsg m)
		{
			Console.WriteLine("{0} {1} {2} {3} {4} {5}", m.MsgType, m.StatusNum, m.pMsgStr, m.pMsgStr2, m.pFileName, m.Perc);
			if (m.MsgType == MessageType.MSGTYPE_ERROR || m.StatusNum == MuxStatusCode.MUXSTCD_MUX_END)
			{
				rc = m.MsgType == MessageType.MSGTYPE_ERROR ? 1 : 0;
				end.Set();
			}
			return 0;
		});
		end.WaitOne();
		return rc;
	}
}
