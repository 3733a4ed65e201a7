/*
 * Describes play lists (MPLS) as plain data. Each MPLSInfo carries its output file name, its play
 * items with clip names and in/out times, its sub paths, its marks and its extension data. The DB
 * stage writes one <FileName>.mpls per entry, one line per play item and per sub play item; the FS
 * stage lists the same names when it lays out the disc. The extension classes nest as data blocks,
 * then sub path extensions, then sub paths, then sub play items, then clip entries. Beside them
 * sits a table of dependent-view video streams that refer to sub paths and clip entries by number.
 */
using System;
using System.Collections.Generic;

namespace MuxBase
{
	#region プレイリスト情報
	public class MPLSInfo
	{
		/// <summary>
		/// Base name only; ".mpls" is appended both when the file is written and when it is
		/// allocated.
		/// </summary>
		public string FileName;
		/// <summary>
		/// The DB writer iterates this array without a null check, so every play list needs an
		/// array, even an empty one. SubPaths, by contrast, may be null.
		/// </summary>
		public PlayItemInfo[] PlayItems;
		public SubPathInfo[] SubPaths;
		public PL_MarkInfo[] PlayListMarks;
		public PL_ExtensionData ExtensionData;
	}

	public class PlayItemInfo
	{
		public string ClipInfoFileName;
		/// <summary>
		/// The DB writer records this as its integer value.
		/// </summary>
		public MuxConnectionMode ConnectionCondition;
		public ulong InTime;
		public ulong OutTime;
		public bool IsMultiAngle;
		public string[] AngleClipFileNames;
	}

	public class SubPathInfo
	{
		public byte SubPathType;
		/// <summary>
		/// Each sub play item becomes one line in the written play list, prefixed with this sub
		/// path's SubPathType.
		/// </summary>
		public SubPlayItemInfo[] SubPlayItems;
	}

	public class SubPlayItemInfo
	{
		public string ClipInfoFileName;
		public bool IsMultiClipEntries;
		public MuxConnectionMode SpConnectionCondition;
		public ulong InTime;
		public string[] MultiClipInfoFileNames;
	}

	public class PL_MarkInfo
	{
		public byte mark_type;
		public ushort ref_to_PlayItem_id;
		public uint mark_time_stamp;
		public ushort entry_ES_PID;
	}
	#endregion

	#region 拡張データ
	public class PL_ExtensionData
	{
		public List<PL_data_block> data_block;
	}

	public class PL_data_block
	{
		public SubPathEntriesExtension SubPathEntriesExtension;
		public STN_table_SS STN_table_SS;
	}

	public class STN_table_SS
	{
		public List<Dependent_view_video_stream> DepVideoStream;
	}

	public class Dependent_view_video_stream
	{
		public byte ref_to_SubPath_id;
		public byte ref_to_SubClip_entry_id;
		public ushort ref_to_stream_PID_of_subClip;
	}

	public class SubPathEntriesExtension
	{
		/// <summary>
		/// This count is stored apart from the list, and nothing here keeps it equal to
		/// SubPath_extension.Count. The same holds for number_of_SubPlayItems and
		/// number_of_Clip_entries.
		/// </summary>
		public short number_of_SubPath_extensions;
		public List<SubPath_extension> SubPath_extension;
	}

	public class SubPath_extension
	{
		public byte SubPath_type;
		public SubPath SubPath;
	}

	public class SubPath
	{
		public bool is_repeat_SubPath;
		public byte number_of_SubPlayItems;
		public List<SubPlayItem> SubPlayItem;
	}

	public class SubPlayItem
	{
		public string Clip_Information_file_name;
		public string Clip_codec_identifier;
		public MuxConnectionMode sp_connection_condition;
		public bool is_multi_Clip_entries;
		public byte ref_to_STC_id;
		public ulong SubPlayItem_IN_time;
		public ulong SubPlayItem_OUT_time;
		public ushort sync_PlayItem_id;
		public ulong sync_start_PTS_of_PlayItem;
		public multi_clip_entries multi_clip_entries;
	}

	public class multi_clip_entries
	{
		public byte number_of_Clip_entries;
		public List<subClip_entry> subClip_entry;
	}

	public class subClip_entry
	{
		public string Clip_Information_file_name;
		public string Clip_codec_identifier;
		public byte ref_to_STC_id;
	}
	#endregion
}
