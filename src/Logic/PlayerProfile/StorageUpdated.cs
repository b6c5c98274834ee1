/*
 * Callback signature reporting stored item count, capacity, a capacity ratio and new-item status.
 */
namespace GalraLio.MyGym.Logic.PlayerProfile
{
    public delegate void StorageUpdated(int countTotal, int capacity, float capacityRatio, bool haveNewItem);
}
