using System.IO;

namespace Cydemex.TalroZa.Server.Common.Utilities
{
	public static class IOUtilities
	{
		/// <summary>
		/// Copies the folder with its files and subfolders; existing files are replaced only when
		/// overwrite is set.
		/// </summary>
		public static void CopyDirectory(string source, string destination, bool overwrite)
		{
			Directory.CreateDirectory(destination);
			foreach (string file in Directory.GetFiles(source))
			{
				string target = Path.Combine(destination, Path.GetFileName(file));
				if (overwrite || !File.Exists(target))
					File.Copy(file, target, overwrite);
			}
			foreach (string directory in Directory.GetDirectories(source))
				CopyDirectory(directory, Path.Combine(destination, Path.GetFileName(directory)), overwrite);
		}
	}
}
