namespace GalraLio.MyGym.Core.PlatformSpecific
{
    // What the store build (Platform) supplies to the rest of the game.

    /// <summary>Opens the game's page in the platform's store.</summary>
    public interface IStoreOpener
    {
        void OpenStore();
    }

    public interface IGameAnalyticsKeysProvider
    {
        string GameAnalyticsGameKey { get; }
        string GameAnalyticsGameSecret { get; }
    }

    public interface IUnityAdsIdProvider
    {
        string UnityAdsId { get; }
    }

    public interface IAppodealKeyProvider
    {
        string AppodealKey { get; }
    }
}
