using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.Actions;

namespace GalraLio.MyGym.View.UI.Quests
{
    /// <summary>
    /// Keeps the unlock picture registered for each room type; a room with none gets null.
    /// </summary>
    public class UnlockImageProvider : IUnlockImageProvider
    {
        private readonly Dictionary<RoomType, LazyImageContainer> images = new Dictionary<RoomType, LazyImageContainer>();

        public LazyImageContainer GetImageFor(RoomType roomType)
        {
            LazyImageContainer image;
            images.TryGetValue(roomType, out image);
            return image;
        }

        public void SetImageFor(RoomType roomType, LazyImageContainer imageContainer)
        {
            images[roomType] = imageContainer;
        }
    }
}
