/*
 * Plain data holders filled by CParamReader. A CreateGroup collects the clip file names (strings
 * in an ArrayList that the constructor creates empty) that form one TS group, with its angle mode,
 * earliest in-time and merged connection mode. FSParameter and FS_DBParam carry what the FS stage
 * needs.
 */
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

	/// <summary>
	/// FS_DBParam: FS ステージが配置する DB ファイルの情報
	/// </summary>
	internal class FS_DBParam
	{
		public string IndexTableFile;
		public string MovieObjectFile;
		public string MoviePlayListFile;
		public string CLIPDescriptorFile;
		public string DB_output_dir;
		public MuxBase.MPLSInfo[] mpls;
	}

	/// <summary>
	/// FSParameter: FS ステージのパラメータ
	/// </summary>
	internal class FSParameter
	{
		public string FsXmlPath;
		public MuxBase.MuxDriveType Type;
		public MuxBase.DbInformation_SeenFromClip[] clip;
		public bool Execute_Allocate;
		public FS_DBParam DBParam;
	}
}
