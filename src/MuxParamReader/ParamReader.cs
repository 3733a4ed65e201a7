/*
 * Declares sequentially laid-out structures that marshal parameters for native calls: an AUI path,
 * an output path, and an XML-analysis request naming the file, its type and a fixed inline array
 * of 16 integer IDs.
 */
using System.Runtime.InteropServices;

namespace MuxParamReader
{
	[StructLayout(LayoutKind.Sequential)]
	internal struct tagLPPARAM_SETAUIPATH
	{
		[MarshalAs(UnmanagedType.LPStr)]
		public string AuiPathName;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct tagLPPARAM_SETOUTPUTPATH
	{
		[MarshalAs(UnmanagedType.LPStr)]
		public string OutputPathName;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct tagLPPARAM_ANALYZEXMLFILE
	{
		public enum FileType
		{
			typeIndexTable , 
			typeMovieObject , 
			typeMoviePlayList , 
			typeCLIPDescriptor
		};

		[MarshalAs(UnmanagedType.LPStr)]
		public string XmlFileName;
		public FileType eFileType;
		[MarshalAs(UnmanagedType.ByValArray , SizeConst = 16)]
		public int[] ID;
	};
}
