/*
 * Saved sport shop state: two maps keyed by an integer id, one holding cooldown timers and the
 * other holding cooldown stack info.
 */
using System.Collections.Generic;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	[SaveComponent("SportShopSaveData")]
	public class SportShopSaveModel : IComponentSave
	{
		public Dictionary<int, TimerFloat> cooldownTimers = new Dictionary<int, TimerFloat>();
		public Dictionary<int, CooldownStackInfo> stackInfosData = new Dictionary<int, CooldownStackInfo>();
	}
}
