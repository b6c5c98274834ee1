/*
 * A lock that requires a minimum gym size; the size is fixed at construction and reported through
 * GymSizeNeeded, with the gym-size flag set.
 */
namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    public class GymSizeLock : Lock
    {
        public GymSizeLock(int gymSizeNeeded)
        {
            GymSizeNeeded = gymSizeNeeded;
        }

        public override bool IsLockedByGymSize => true;
        
        public override int GymSizeNeeded { get; }
    }
}
