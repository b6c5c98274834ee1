using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.WindowTypes;
using MyGym.Tests.Start;
using Xunit;

namespace MyGym.Tests.Persons
{
    // The juice bar (job 18): a fruit tree is harvested into the storage, a juice is made from
    // the fruits of its recipe and collected when ready; without the fruits (and the FitBucks to
    // buy them) no juice is made.
    [Collection(EngineCollection.Name)]
    public class JuiceBarTests : IDisposable
    {
        private readonly StartedGame world = new StartedGame(level: 5);

        public void Dispose()
        {
            world.Dispose();
        }

        [Fact]
        public void Harvested_fruits_go_to_the_storage_and_make_the_juice_of_their_recipe()
        {
            var juiceBar = world.Get<LogicJuiceBar>();
            var storage = world.Get<IStorage>();
            // An unlocked apple tree full of fruits, as the juice bar makes it from the save.
            FruitTreeDefinition appleTreeDefinition = DataTables.instance.fruitTrees.First(tree => tree.name == "AppleTree");
            var appleTree = new FruitTreeLogic(new FruitTree { unlocked = true, numFruits = appleTreeDefinition.maxFruits }, appleTreeDefinition);
            world.Get<strange.extensions.injector.api.IInjectionBinder>().injector.Inject(appleTree, false);
            JuiceRecipesTableData appleJuice = DataTables.instance.juiceRecipes.First(recipe => recipe.id == Storable.OfType<AppleJuice>());
            // Without the fruits no juice is made.
            Assert.False(juiceBar.Make(appleJuice));
            Assert.Empty(juiceBar.Orders);

            int harvested = appleTree.CollectFruits();

            Assert.Equal(appleTreeDefinition.maxFruits, harvested);
            Assert.Equal(harvested, storage.GetResourcesCount(Storable.OfType<Apple>()));

            // The juice window is open and the player picks the apple juice.
            world.Get<WindowRequestSignal>().Dispatch(new MakeJuice());
            Assert.True(juiceBar.Make(appleJuice));
            Assert.Equal(harvested - appleJuice.count_1, storage.GetResourcesCount(Storable.OfType<Apple>()));
            Assert.Single(juiceBar.Orders);

            juiceBar.Orders[0].Time.FastForward(juiceBar.Orders[0].Time.SecondsToFinish);
            Assert.True(juiceBar.ClaimOrder(0));
            Assert.Equal(1, storage.GetResourcesCount(Storable.OfType<AppleJuice>()));
            Assert.Empty(juiceBar.Orders);
        }
    }
}
