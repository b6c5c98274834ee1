/*
 * Holds serializable setup data for a block, here a single debug unlock flag.
 */
using System;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    [Serializable]
    public struct BlockSetupInfo
    {
        public bool debugUnlocked;
    }
}
