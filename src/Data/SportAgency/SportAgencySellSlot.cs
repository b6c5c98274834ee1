using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data.Person;

namespace GalraLio.MyGym.Data.SportAgency
{
	/// <summary>
	/// A place of the sport agency where a sportsman is sold: locked (bought with FitBucks),
	/// free (Empty, or TrainingRequired while a trained sportsman is wanted), or selling one; the
	/// sale takes the agency's sell time, then the slot is complete and its price can be claimed.
	/// </summary>
	public class SportAgencySellSlot
	{
		public enum State
		{
			Locked,
			Empty,
			TrainingRequired,
			Sell
		}

		public State state = State.Empty;

		public int sportsmanId = PersonData.InvalidId;

		public SportsmanType sportsmanType;

		public string name;

		/// <summary>
		/// Time left of the sale; null when no sale runs.
		/// </summary>
		public TimerFloat timer;

		/// <summary>
		/// The sale is over and its price is waiting to be claimed.
		/// </summary>
		public bool complete;

		[JsonIgnore]
		public bool isFree
		{
			get { return state == State.Empty || state == State.TrainingRequired; }
		}

		/// <summary>
		/// Starts the sale of the sportsman put in the slot.
		/// </summary>
		public void Sell()
		{
			state = State.Sell;
			complete = false;
			timer = new TimerFloat((float) DataTables.instance.balanceData.Agency.sellTime.TotalSeconds);
		}

		public void Unlock()
		{
			state = State.Empty;
		}

		/// <summary>
		/// Frees the slot after its sale was claimed.
		/// </summary>
		public void Empty()
		{
			state = State.Empty;
			sportsmanId = PersonData.InvalidId;
			name = null;
			timer = null;
			complete = false;
		}
	}
}
