using Ctrl;
using MuxCommon;
using Xunit;

namespace MUX_DotNet.Tests
{
	public class MainTests
	{
		[Fact]
		public void GetStatusString_GivesEachCodesMessage()
		{
			CCtrl_Main main = new CCtrl_Main();
			string done = main.GetStatusString(MuxStatusCode.MUXSTCD_MUX_END);
			string overflow = main.GetStatusString(MuxStatusCode.ERR_DISK_OVERFLOW);
			Assert.Equal("MUX completed", done);
			Assert.Equal("Disk overflow", overflow);
		}

		[Fact]
		public void GetVersionString_IsTheBuildFileVersion()
		{
			Assert.Equal("1.0.3.0", CCtrl_Main.GetVersionString());
		}
	}
}
