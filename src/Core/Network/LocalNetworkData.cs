/*
 * Reads the stored network data file and copies its client id and profile id into
 * LocallySavedData. After injection, Init loads the bytes of the "Keys/net_data" resource and
 * passes them through EncryptionHelper.GK with K.cids. TryConvertFromNetworkData later hands the
 * result to NetworkData.Load.
 */
using System;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Encryption;
using GalraLio.MyGym.Logic.Core.Saves;
using Newtonsoft.Json;
using UnityEngine;

namespace GalraLio.MyGym.Core.Network
{
public static class K
{
	public static readonly byte[] cids = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
}

public class LocalNetworkData
{
    [Inject]
    public JsonSerializerSettings JsonSerializerSettings { get; set; }

    [Inject]
    public LocallySavedData LocallySavedData { get; set; }

    private byte[] ekBytes;

    [PostConstruct]
    public void Init()
    {
        var resourceFileName = "Keys/net_data";
        ekBytes = EkBytes(resourceFileName);

        if (ekBytes != null)
        {
            // Runs only when the resource gave bytes; otherwise ekBytes stays null and that null
            // reaches NetworkData.Load. The size argument divides encKeySize by 8, so 256 gives
            // 32.
            ekBytes = EncryptionHelper.GK(ekBytes, K.cids, NetworkData.encKeySize / 8);
        }
    }

    public bool TryConvertFromNetworkData()
    {
        try
        {
            var NetDataPath = FileSystem.ResourcePaths.Network.networkDataFullPath;
            // Any exception from loading or from LocallySavedData is logged and reported as false.
            var networkData = NetworkData.Load(NetDataPath, ekBytes, JsonSerializerSettings);

            if (networkData == null)
            {
                return false;
            }

            LocallySavedData.InitWithClientId(networkData.clientID);
            LocallySavedData.SetProfileId(networkData.profileId);
            return true;
        }
        catch (Exception e)
        {
            Debug.LogError(e);
            return false;
        }
    }

    private static byte[] EkBytes(string resourceFileName)
    {
        var ekAsset = UnityEngine.Resources.Load(resourceFileName) as TextAsset;

        // A missing asset, or one under 8 bytes, yields null.
        return ekAsset != null
               && ekAsset.bytes != null
               && ekAsset.bytes.Length >= 8
            ? ekAsset.bytes
            : null;
    }
}
}
