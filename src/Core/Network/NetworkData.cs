/*
 * Holds the client and profile ids that identify this install to the server, and reads them back
 * from an encrypted BSON file. The setters mark the object dirty only when a value actually
 * changes. Load decrypts the whole file into memory, then deserializes it with the caller's
 * serializer settings.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Newtonsoft.Json.Bson;
using GalraLio.MyGym.Core.Encryption;
using UnityEngine;
using UnityEngine.Scripting;

namespace GalraLio.MyGym.Core.Network
{
    [Preserve]
    [JsonObject(MemberSerialization.OptIn)]
    public class NetworkData
    {
        /// <summary>
        /// Key size in bits; Load divides it by 8, so with 128 a file must be longer than 16 bytes
        /// before decryption is tried.
        /// </summary>
        public static readonly int encKeySize = 128;

        public NetworkData(string clientID)
        {
            this.clientID = clientID;
        }

        /// <summary>
        /// Lets Json.NET create an empty instance and then fill the tagged properties through their
        /// private setters.
        /// </summary>
        [JsonConstructor]
        protected NetworkData()
        {
        }

        [JsonProperty]
        public string clientID { get; private set; }

        [JsonProperty]
        public string profileId { get; private set; }

        /// <summary>
        /// Not tagged with JsonProperty, so it is never stored and is false after Load.
        /// </summary>
        public bool dirty { get; private set; }

        public void SetClientID(string clientID)
        {
            if (this.clientID != clientID)
            {
                this.clientID = clientID;
                dirty = true;
            }
        }

        public void SetProfileId(string profileId)
        {
            if (this.profileId != profileId)
            {
                this.profileId = profileId;
                dirty = true;
            }
        }

        /// <summary>
        /// Returns null when the file is absent or too short; any exception is logged and then
        /// rethrown.
        /// </summary>
        public static NetworkData Load(string filePath, byte[] ekBytes, JsonSerializerSettings jsonSerializerSettings)
        {
            NetworkData networkData = null;
            try
            {
                Debug.Log($"{Application.temporaryCachePath}");
                Debug.Log($"{Application.persistentDataPath}");
                Debug.LogFormat("Network data file path: '{0}'", filePath);
                var f = new FileInfo(filePath);
                if (f.Exists)
                {
                    Debug.LogWarning("File exists!");
                    if (f.Length > encKeySize / 8)
                    {
                        using (var fileStream = File.OpenRead(filePath))
                        using (var decryptor = EncryptionHelper.Decryptor(ekBytes, fileStream, encKeySize))
                        using (var ms = new MemoryStream((int) fileStream.Length))
                        {
                            int value;
                            // ReadByte returns -1 at the end of the decrypted stream, so the loop
                            // copies every decrypted byte.
                            while ((value = decryptor.ReadByte()) >= 0)
                            {
                                ms.WriteByte((byte) value);
                            }

                            // Rewind so the BSON reader starts at the first byte, not where the
                            // copy loop stopped.
                            ms.Seek(0, SeekOrigin.Begin);
                            using (var reader = new BsonReader(ms, false, DateTimeKind.Utc))
                            {
                                var serializer = JsonSerializer.Create(jsonSerializerSettings);
                                networkData = serializer.Deserialize<NetworkData>(reader);
                            }
                        }
                    }
                    else
                    {
                        Debug.LogErrorFormat("Network data file '{0}' is too short, ignoring it: {1}.", filePath, f.Length);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                throw;
            }

            return networkData;
        }
    }
}
