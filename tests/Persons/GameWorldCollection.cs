using Xunit;

namespace MyGym.Tests.Persons
{
    /// <summary>
    /// The game keeps its config tables, contexts and events in statics, so the tests that start
    /// it run one after the other.
    /// </summary>
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class GameWorldCollection
    {
        public const string Name = "GameWorld";
    }
}
