using System;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Storables;
using Xunit;

namespace MyGym.Tests.Persons
{
    // The juice bar (job 18): a fruit tree is harvested into the storage, a juice is made from
    // the fruits of its recipe and collected when ready; without the fruits (and the FitBucks to
    // buy them) no juice is made.
    [Collection(GameWorldCollection.Name)]
    public class JuiceBarTests : IDisposable
    {
        private readonly GameWorld world = new GameWorld();

        public void Dispose()
        {
            world.Dispose();
        }

        private LogicJuiceBar StartJuiceBar(int playerLevel)
        {
            world.LoadPlayer(playerLevel);
            var juiceBar = world.Get<LogicJuiceBar>();
            ((IPersistent) juiceBar).OnLoadSkipped();
            return juiceBar;
        }

        private static JuiceRecipesTableData Recipe<T>() where T : StorableType, new()
        {
            return DataTables.instance.juiceRecipes.First(recipe => recipe.id == Storable.OfType<T>());
        }

        [Fact]
        public void Harvested_fruits_go_to_the_storage_and_make_the_juice_of_their_recipe()
        {
            LogicJuiceBar juiceBar = StartJuiceBar(5);
            var storage = world.Get<IStorage>();
            // An unlocked apple tree full of fruits, as the juice bar makes it from the save.
            FruitTreeDefinition appleTreeDefinition = DataTables.instance.fruitTrees.First(tree => tree.name == "AppleTree");
            var appleTree = new FruitTreeLogic(new FruitTree { unlocked = true, numFruits = appleTreeDefinition.maxFruits }, appleTreeDefinition);
            world.Binder.injector.Inject(appleTree, false);

            int harvested = appleTree.CollectFruits();

            Assert.Equal(appleTreeDefinition.maxFruits, harvested);
            Assert.Equal(harvested, storage.GetResourcesCount(Storable.OfType<Apple>()));

            JuiceRecipesTableData appleJuice = Recipe<AppleJuice>();
            Assert.True(juiceBar.Make(appleJuice));
            Assert.Equal(harvested - appleJuice.count_1, storage.GetResourcesCount(Storable.OfType<Apple>()));
            Assert.Single(juiceBar.Orders);

            juiceBar.Orders[0].Time.FastForward(juiceBar.Orders[0].Time.SecondsToFinish);
            Assert.True(juiceBar.ClaimOrder(0));
            Assert.Equal(1, storage.GetResourcesCount(Storable.OfType<AppleJuice>()));
            Assert.Empty(juiceBar.Orders);
        }

        [Fact]
        public void No_juice_is_made_when_its_fruits_are_short()
        {
            LogicJuiceBar juiceBar = StartJuiceBar(5);

            Assert.False(juiceBar.Make(Recipe<AppleJuice>()));
            Assert.Empty(juiceBar.Orders);
        }
    }
}
