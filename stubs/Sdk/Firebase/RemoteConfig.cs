// Stands in for Firebase Remote Config (Firebase.RemoteConfig), the members the game calls. No
// Firebase project is reachable: a fetch completes at once with LastFetchStatus.Failure, nothing is
// fetched or activated, and every key reads as a static value (empty string), so the game applies
// the copy of its configs that it ships in Resources.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Firebase.RemoteConfig
{
    public enum LastFetchStatus
    {
        Success,
        Failure,
        Pending
    }

    public enum ValueSource
    {
        StaticValue,
        RemoteValue
    }

    public struct ConfigValue
    {
        private readonly string value;

        internal ConfigValue(string value, ValueSource source)
        {
            this.value = value;
            Source = source;
        }

        public string StringValue => value ?? string.Empty;

        public ValueSource Source { get; }
    }

    public class ConfigInfo
    {
        public LastFetchStatus LastFetchStatus { get; internal set; } = LastFetchStatus.Pending;
    }

    public static class FirebaseRemoteConfig
    {
        private static readonly ConfigInfo info = new ConfigInfo();

        public static ConfigInfo Info => info;

        public static Task FetchAsync(TimeSpan cacheExpiration)
        {
            info.LastFetchStatus = LastFetchStatus.Failure;
            return Task.CompletedTask;
        }

        public static bool ActivateFetched()
        {
            return false;
        }

        public static ConfigValue GetValue(string key)
        {
            return new ConfigValue(string.Empty, ValueSource.StaticValue);
        }

        public static IEnumerable<string> GetKeysByPrefix(string prefix)
        {
            return new string[0];
        }
    }
}
