namespace MuxParamReader
{
	/// <summary>
	/// CreateGroup の概要の説明です。
	/// </summary>
	internal class CreateGroup
	{
		public System.Collections.ArrayList pClipFileName;
		public TS_Wapper.TSWRAP_AngleMode AngleMode;
		public ulong FirstInTime;
		public MuxBase.MuxConnectionMode SeamlessConnection;

		public CreateGroup()
		{
			pClipFileName = new System.Collections.ArrayList();
		}
	}
}
