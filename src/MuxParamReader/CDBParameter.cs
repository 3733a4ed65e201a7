/*
 * Plain data holders passed from CParamReader to the DB stage: one DB_CreateParameter per DB file
 * to analyze, plus the shared paths and the play-list and clip lists.
 */
using System;

using MuxBase;

namespace MuxParamReader
{
	/// <summary>
	/// DB_CreateParameter の概要の説明です。
	/// </summary>
	internal class DB_CreateParameter {
		public String       xmlFileName;
		public DBFileType   eFileType;
		public int[]		id;
	}
	
	/// <summary>
	/// DBParameter の概要の説明です。
	/// </summary>
	internal class DBParameter
	{
		public DB_CreateParameter[]		@params;
		public String       auiPath;
		public String       outputPath;
		public MPLSInfo[]     mplsList;
		public DbInformation_SeenFromClip[]  Clip;
	}
}
