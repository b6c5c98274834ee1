// Stands in for Unity Ads (UnityEngine.Advertisements). Nothing is fetched or shown: once
// initialized, every placement is ready, and showing one reports at once that it was watched to
// the end (ShowResult.Finished). Before Initialize nothing is ready and Show reports Failed. Meta
// data (the consent) is only logged.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public enum PlacementState
    {
        Ready,
        NotAvailable
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public class MetaData
    {
        public readonly string category;
        public readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public MetaData(string category)
        {
            this.category = category;
        }

        public void Set(string key, object value)
        {
            values[key] = value;
        }
    }

    public static class Advertisement
    {
        public static bool isSupported => true;

        public static bool isInitialized { get; private set; }

        public static void Initialize(string gameId, bool testMode = false)
        {
            isInitialized = true;
            Debug.Log("Unity Ads initialized (no ads are fetched), game id '" + gameId + "', test mode: " + testMode + ".");
        }

        public static void SetMetaData(MetaData metaData)
        {
            foreach (var value in metaData.values)
                Debug.Log("Unity Ads meta data " + metaData.category + "." + value.Key + ": " + value.Value + ".");
        }

        public static bool IsReady()
        {
            return isInitialized;
        }

        public static bool IsReady(string placementId)
        {
            return isInitialized;
        }

        public static PlacementState GetPlacementState(string placementId)
        {
            return isInitialized ? PlacementState.Ready : PlacementState.NotAvailable;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = isInitialized ? ShowResult.Finished : ShowResult.Failed;
            Debug.Log("Unity Ads: placement '" + (placementId ?? "default") + "' shown: " + result + ".");
            showOptions?.resultCallback?.Invoke(result);
        }
    }
}
