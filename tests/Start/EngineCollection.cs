using Xunit;

namespace MyGym.Tests.Start
{
    /// <summary>
    /// The engine stand-in, the contexts and the game's tables live in statics, so the tests that
    /// start the game run one at a time and alone.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class EngineCollection
    {
        public const string Name = "Engine";
    }
}
