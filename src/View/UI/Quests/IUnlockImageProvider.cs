/*
 * Declares a store that gets and sets a LazyImageContainer for each room type.
 */
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.Actions;

namespace GalraLio.MyGym.View.UI.Quests
{
    public interface IUnlockImageProvider
    {
        LazyImageContainer GetImageFor(RoomType roomType);
        void SetImageFor(RoomType roomType, LazyImageContainer imageContainer);
    }
}
