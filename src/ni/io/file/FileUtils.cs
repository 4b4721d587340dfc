/*
 * Static helpers that list a folder's files with forward-slash paths and open a path in the system
 * file browser through a file URL.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace ni.io.file
{
	public static class FileUtils
	{
		public static void getFiles(List<string> files, string folder, string searchPattern, SearchOption searchOption)
		{
			// A missing folder leaves the list unchanged instead of throwing.
			if (!Directory.Exists(folder))
			{
				return;
			}
			foreach (string file in Directory.GetFiles(folder, searchPattern, searchOption))
			{
				files.Add(file.Replace("\\", "/"));
			}
		}

		public static void showInExplorer(string path)
		{
			Application.OpenURL("file://" + Path.GetFullPath(path).Replace("\\", "/"));
		}
	}
}
