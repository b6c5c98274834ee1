/*
 * Builds Storage wheel items, with the resource drawn uniformly from four fixed storable types; a
 * new list is built and a new draw made on each read.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class StorageItemCreator : ResourceWheelItemCreator
    {
        protected override StorableType ResourceType =>
            RandomFrom(new List<StorableType>
            {
                Storable.OfType<Saw>(),
                Storable.OfType<ProductionHelmet>(),
                Storable.OfType<Ink>(),
                Storable.OfType<Hammer>(),
            });

        protected override WheelItemType ItemType => WheelItemType.Storage;
    }
}
