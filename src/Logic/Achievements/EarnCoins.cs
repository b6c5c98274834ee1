using GalraLio.MyGym.Core.EventSystem;

namespace GalraLio.MyGym.Logic.Achievements
{
    /// <summary>
    /// Raised when coins are earned as a reward (not from in-app purchases); carries the amount.
    /// </summary>
    public class EarnCoins : StaticEvent<EarnCoins.Delegate, int> // coins
    {
        public delegate void Delegate(int coins);
    }
}
