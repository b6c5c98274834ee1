/*
 * Treats the key itself as a Base64-encoded save and returns its decoded bytes; a null key throws.
 */
using System;
using System.Threading.Tasks;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	public class StringSaveReader : ISaveIoReader
	{
		public Task<byte[]> Read(string key = null)
		{
			if (key == null)
			{
				throw new ArgumentNullException();
			}

			return Task.FromResult(Convert.FromBase64String(key));
		}
	}
}
