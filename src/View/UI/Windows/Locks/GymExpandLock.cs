/*
 * A lock whose requirement is another room: it marks itself as locked by gym expansion and builds
 * its requirement text from the room given to the constructor.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    public class GymExpandLock: Lock
    {
        private readonly string room;

        public GymExpandLock(string room)
        {
            this.room = room;
        }

        public override bool IsLockedByGymExpand => true;
        
        /// <summary>
        /// Each read passes the "shopUnlockRequired" key and the room to Loc.Get, so the text is
        /// built again every time.
        /// </summary>
        public override string RoomNeeded => Loc.Get("shopUnlockRequired", this.room);
    }
}
