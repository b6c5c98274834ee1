// Stand-in for UnityEngine.Assertions.Assert.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
        /// <summary>
        /// No assertion method in this stub reads this flag, unlike Unity, where the Assert methods
        /// check it before they throw.
        /// </summary>
        public static bool raiseExceptions = true;
    }
}
