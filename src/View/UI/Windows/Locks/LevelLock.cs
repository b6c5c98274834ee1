/*
 * A lock that requires a player level; the level given to the constructor is exposed both as Level
 * and through the base LevelNeeded binding.
 */
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Storables;

namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    public class LevelLock : Lock
    {
        public LevelLock(int level)
        {
            Level = level;
        }

        public int Level { get; }

        public override bool IsLockedByLevel => true;

        public override int LevelNeeded => Level;
    }
}
