using System.Threading.Tasks;

namespace GalraLio.MyGym.Core.Analytics.Platforms
{
    /// <summary>
    /// An analytics service adapter. It subscribes to the controller's events in its constructor
    /// (which takes the IAnalyticsPlatformController) and starts its SDK in InitAsync.
    /// </summary>
    public interface IAnalyticsPlatform
    {
        Task<bool> InitAsync();
    }
}
