// Stand-in for the remote TS server: serves RemoteTS.RemoteTSWapper (the TS component
// stand-in) over a .NET Remoting TCP channel on the address and port given.
// Usage: mono RemoteTSServer.exe <address> <port>   (relative paths resolve in its working directory)
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.Serialization.Formatters;
using System.Threading;

namespace RemoteTSServer
{
	class Program
	{
		/// <summary>作る M2TS を標準出力に書く RemoteTSWapper</summary>
		class ServedTSWapper : RemoteTS.RemoteTSWapper
		{
			public override bool M2TS(ref TS_Wapper.M2TSPram m2tsPram)
			{
				Console.WriteLine("M2TS " + m2tsPram.M2TSFileName);
				return base.M2TS(ref m2tsPram);
			}
		}

		static int Main(string[] args)
		{
			if (args.Length != 2)
			{
				Console.Error.WriteLine("usage: RemoteTSServer <address> <port>");
				return 1;
			}
			BinaryServerFormatterSinkProvider serverProv = new BinaryServerFormatterSinkProvider();
			serverProv.TypeFilterLevel = TypeFilterLevel.Full;
			IDictionary props = new Hashtable();
			props["bindTo"] = args[0];
			props["machineName"] = args[0];
			props["port"] = int.Parse(args[1]);
			ChannelServices.RegisterChannel(new TcpChannel(props, new BinaryClientFormatterSinkProvider(), serverProv), false);
			// サーバープロセスは一度に一つのグループを作るので Singleton
			RemotingConfiguration.RegisterWellKnownServiceType(typeof(ServedTSWapper), "RemoteTSWapper", WellKnownObjectMode.Singleton);
			Console.WriteLine("RemoteTSServer ready on tcp://" + args[0] + ":" + args[1] + "/RemoteTSWapper");
			Thread.Sleep(Timeout.Infinite);
			return 0;
		}
	}
}
