using System.IO;

namespace FileSystem
{
	public static class FileHelpers
	{
		/// <summary>
		/// Writes the data beside the file first and then puts it in the file's place, so a write
		/// that breaks off leaves the old file whole.
		/// </summary>
		public static void SafeWriteFile(byte[] data, string path)
		{
			var tempPath = path + ".tmp";
			File.WriteAllBytes(tempPath, data);
			if (File.Exists(path))
			{
				File.Replace(tempPath, path, null);
			}
			else
			{
				File.Move(tempPath, path);
			}
		}
	}
}
