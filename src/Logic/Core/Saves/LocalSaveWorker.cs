/*
 * Reads and writes the main save file at a fixed persistent path and ignores the key argument.
 * Read returns null when no file exists. Write logs any exception and reports false instead of
 * throwing.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using FileSystem;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class LocalSaveWorker : ISaveIoWorker, ISaveIoReader, ISaveIoWriter
	{
		public Task<byte[]> Read(string key)
		{
			var fullPath = ResourcePaths.Persistent.SaveFullPath;
			if (File.Exists(fullPath))
			{
				return Task.FromResult(File.ReadAllBytes(fullPath));
			}
			return Task.FromResult((byte[]) null);
		}

		public Task<bool> Write(string key, byte[] data)
		{
			try
			{
				FileHelpers.SafeWriteFile(data, ResourcePaths.Persistent.SaveFullPath);
				return Task.FromResult(true);
			}
			catch (Exception e)
			{
				UnityEngine.Debug.LogError(e);
				return Task.FromResult(false);
			}
		}
	}
}
