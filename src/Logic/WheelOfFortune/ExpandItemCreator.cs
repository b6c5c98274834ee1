/*
 * Builds Expand wheel items, with the resource drawn uniformly from four fixed storable types; a
 * new list is built and a new draw made on each read of ResourceType.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class ExpandItemCreator : ResourceWheelItemCreator
    {
        protected override StorableType ResourceType =>
            RandomFrom(new List<StorableType>
            {
                Storable.OfType<Brick>(),
                Storable.OfType<Cement>(),
                Storable.OfType<Ruler>(),
                Storable.OfType<Drill>(),
            });

        protected override WheelItemType ItemType => WheelItemType.Expand;
    }
}
