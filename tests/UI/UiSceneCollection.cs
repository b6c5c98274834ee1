using Xunit;

namespace MyGym.Tests.UI
{
    // The UI scenes live in the one engine stand-in, so their tests run one at a time.
    [CollectionDefinition(Name, DisableParallelization = true)]
    public class UiSceneCollection
    {
        public const string Name = "UI scene";
    }
}
