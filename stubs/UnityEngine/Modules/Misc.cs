// Stand-in for UnityEngine.SocialPlatforms (the local user and time scopes) and UnityEngine.Assertions.Assert.
namespace UnityEngine.SocialPlatforms
{
    public enum TimeScope
    {
        Today = 0,
        Week = 1,
        AllTime = 2
    }

    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static bool raiseExceptions = true;
    }
}
