// Stands in for the Google Play OBB downloader plugin (global GooglePlayDownloader). Nothing is
// downloaded: the expansion folder is a folder under Application.persistentDataPath, and a main or
// patch .obb file counts only if it is really there (the game's resources ship with the build, so
// none is needed).
using System.IO;
using System.Linq;
using UnityEngine;

public static class GooglePlayDownloader
{
    public static string GetExpansionFilePath()
    {
        return Path.Combine(Application.persistentDataPath, "Android", "obb", Application.identifier);
    }

    public static string GetMainOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "main.");
    }

    public static string GetPatchOBBPath(string expansionFilePath)
    {
        return FindObb(expansionFilePath, "patch.");
    }

    public static void FetchOBB()
    {
        Debug.Log("GooglePlayDownloader: no store to download expansion files from.");
    }

    private static string FindObb(string folder, string prefix)
    {
        if (folder == null || !Directory.Exists(folder))
        {
            return null;
        }

        return Directory.GetFiles(folder, prefix + "*.obb").FirstOrDefault();
    }
}
