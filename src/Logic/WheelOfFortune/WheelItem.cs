/*
 * One wheel slot: its type, the reward granted when it is picked, and its weight for Spin.
 */
using GalraLio.MyGym.Logic.Rewards;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public class WheelItem
    {
        public WheelItemType Type { get; set; }
        public Reward Reward { get; set; }
        public int Weight { get; set; } 
    }
}
