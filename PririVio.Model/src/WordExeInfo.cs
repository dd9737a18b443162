/*
 * Describes an executable by its path, a PE value and its FileVersionInfo. From these it builds a
 * readable label of product name, file version and bitness.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PririVio.Model
{
	public class WordExeInfo
	{
		static Dictionary<int, string> VerMap = new Dictionary<int, string>();
		static WordExeInfo()
		{
			VerMap[11] = "2003";
			VerMap[12] = "2007";
			VerMap[14] = "2010";
			VerMap[15] = "2013";
			VerMap[16] = "2016 / 2019 / 365";
		}

		public string FullPath { get; set; }
		public UInt16 PE { get; set; }
		public bool? Is64bit
		{
			get
			{
				// Only these two PE values give a bitness; any other value, such as the default 0,
				// yields null.
				if (PE == 0x10b)
					return false;
				if (PE == 0x20b)
					return true;
				return null;
			}
		}
		public FileVersionInfo Version { get; set; }
		public string VersionStr
		{
			get
			{
				if (Version != null)
				{
					string type = null;
					if (Is64bit == true)
					{
						type = "64位";
					}
					else if (Is64bit == false)
					{
						type = "32位";
					}
					string version;
					// Major versions missing from VerMap, such as 13, fall back to 未知. For
					// example, major 16 on a 64-bit build gives "2016 / 2019 / 365 (FileVersion)
					// 64位". A null Is64bit leaves a trailing space.
					if (!VerMap.TryGetValue(Version.FileMajorPart, out version))
						version = "未知";
					return $"{version} ({Version.FileVersion}) {type}";
				}
				return null;
			}
		}
	}
}
