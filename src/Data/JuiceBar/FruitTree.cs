using GalraLio.MyGym.Core.Timer;

namespace GalraLio.MyGym.Data.JuiceBar
{
	/// <summary>
	/// Saved state of a fruit tree: whether it is unlocked, the fruits on it and the timer until
	/// it is full again (null when full or locked).
	/// </summary>
	public class FruitTree
	{
		public bool unlocked;

		public int numFruits;

		public TimerFloat maxFruitsRegenTimer;
	}
}
