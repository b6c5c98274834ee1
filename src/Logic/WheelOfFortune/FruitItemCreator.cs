/*
 * Builds Fruit items from a random fruit that the juice bar has available; when there is none,
 * CanCreate is false and the factory returns its default item.
 */
using System.Linq;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class FruitItemCreator : ResourceWheelItemCreator
    {
        [Inject]
        public LogicJuiceBar JuiceBar { get; set; }

        public override bool CanCreate => JuiceBar.availableFruits.Any();
        protected override StorableType ResourceType => RandomFrom(JuiceBar.availableFruits);
        protected override WheelItemType ItemType => WheelItemType.Fruit;
    }
}
