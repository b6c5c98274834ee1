using System;
using System.IO;

namespace GalraLio.MyGym.Core.Encryption
{
    /// <summary>
    /// Key handling for the legacy encrypted network data file. The key material and the cipher
    /// are not part of these sources, so no key is derived and the file cannot be read: opening it
    /// fails, and the caller treats it as missing.
    /// </summary>
    public static class EncryptionHelper
    {
        /// <summary>
        /// Derives the data key from the key asset; without the key scheme there is none (null).
        /// </summary>
        public static byte[] GK(byte[] keyAsset, byte[] salt, int keySizeBytes)
        {
            return null;
        }

        /// <summary>
        /// Opens the encrypted stream for reading; always fails, as the file's cipher is not
        /// available.
        /// </summary>
        public static Stream Decryptor(byte[] key, Stream encrypted, int keySizeBits)
        {
            throw new NotSupportedException("The legacy network data file cannot be read: its encryption is not available.");
        }
    }
}
