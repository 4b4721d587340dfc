/*
 * Wraps one file path and a default encoding, UTF-8 without a byte-order mark unless another is
 * given, to check, read and write the whole file as text.
 */
using System;
using System.IO;
using System.Text;

namespace ni.io.file
{
	public class TextFile
	{
		private readonly string myPath;
		private readonly Encoding myEncoding;

		public TextFile(string path) : this(path, new UTF8Encoding(false))
		{
		}

		public TextFile(string path, Encoding encoding)
		{
			if (path == null)
			{
				throw new ArgumentNullException("path");
			}
			myPath = path;
			myEncoding = encoding ?? new UTF8Encoding(false);
		}

		public bool exists()
		{
			return File.Exists(myPath);
		}

		public string read()
		{
			return read(myEncoding);
		}

		public string read(Encoding encoding)
		{
			return File.ReadAllText(myPath, encoding ?? myEncoding);
		}

		public void write(string text)
		{
			// Missing parent folders are created first, so writing to a new nested path does not
			// fail.
			string directory = Path.GetDirectoryName(Path.GetFullPath(myPath));
			if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
			{
				Directory.CreateDirectory(directory);
			}
			File.WriteAllText(myPath, text ?? string.Empty, myEncoding);
		}
	}
}
