/*
 * Saved wheel of fortune state, serialized to JSON as a spin count, a view count and a timer.
 */
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	/// <summary>
	/// "WheelOfFortuneData" section
	/// </summary>
	[SaveComponent("WheelOfFortuneData")]
	public class WheelOfFortuneSaveModel : IComponentSave
	{
		#region Properties

		[JsonProperty("spinsMade")]
		public int SpinsMade { get; set; }

		[JsonProperty("viewsMade")]
		public int ViewsMade { get; set; }

		[JsonProperty("timer")]
		public TimerFloat Timer { get; set; }

		#endregion
	}
}
