using System;
using System.IO;
using Xunit;

// Runs read and write paths relative to the working directory: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MUX_DotNet.Tests
{
	/// <summary>A fresh copy of examples/sample, made the working directory.</summary>
	static class Sample
	{
		public static string Copy()
		{
			string src = AppDomain.CurrentDomain.BaseDirectory;
			// Climbs from the build output folder until a folder holding examples/sample is found.
			while (!Directory.Exists(Path.Combine(src, "examples", "sample")))
			{
				src = Path.GetDirectoryName(src.TrimEnd(Path.DirectorySeparatorChar));
			}
			src = Path.Combine(src, "examples", "sample");
			// A new folder per call, so no test sees another's files.
			string dst = Path.Combine(Path.GetTempPath(), "muxsample-" + Guid.NewGuid().ToString("N"));
			foreach (string f in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
			{
				string to = Path.Combine(dst, f.Substring(src.Length + 1));
				if (to.StartsWith(Path.Combine(dst, "out"))) continue;	// the example's outputs
				Directory.CreateDirectory(Path.GetDirectoryName(to));
				File.Copy(f, to);
			}
			// The current directory is process-wide, which is why tests do not run in parallel.
			Environment.CurrentDirectory = dst;
			return dst;
		}
	}
}
