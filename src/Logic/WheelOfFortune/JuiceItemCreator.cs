/*
 * Builds Juice items from a random juice that the juice bar has available; when there is none,
 * CanCreate is false and the factory returns its default item.
 */
using System.Linq;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class JuiceItemCreator : ResourceWheelItemCreator
    {
        [Inject]
        public LogicJuiceBar JuiceBar { get; set; }

        public override bool CanCreate => JuiceBar.availableJuices.Any();

        protected override StorableType ResourceType => RandomFrom(JuiceBar.availableJuices);
        protected override WheelItemType ItemType => WheelItemType.Juice;
    }
}
