using GalraLio.MyGym.Logic.Rewards;

namespace GalraLio.MyGym.Logic.Quests.Base
{
    /// <summary>
    /// A quest reward item that turns into a Reward given to the player.
    /// </summary>
    public interface IHasPlayerReward
    {
        Reward PlayerReward { get; }
    }
}
