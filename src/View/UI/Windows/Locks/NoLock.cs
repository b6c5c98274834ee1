/*
 * The unlocked state overrides only IsLocked, to false, so every other binding keeps its base
 * default.
 */
namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    public class NoLock : Lock
    {
        public override bool IsLocked => false;
    }
}
