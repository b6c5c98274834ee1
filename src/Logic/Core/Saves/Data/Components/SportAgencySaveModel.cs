/*
 * Holds the sports agency's saved sell slots, buy slots and buy-slot refresh timer.
 * InitDefaultItems fills a new save with ten sell slots and four buy slots. It then calls
 * RefreshBuySlots, which clears each buy slot's sold flag, rerolls the slot through
 * RandomizeBuySlot and restarts the timer at 14400. RandomizeBuySlot gives one slot a random type,
 * gender, generated name and coin price, and logs an error for an out-of-range index.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.SportAgency;
using GalraLio.MyGym.Logic.SportAgency;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Core.Saves.Data.Components
{
	[SaveComponent("SportAgencyData")]
	public class SportAgencySaveModel : IComponentSave
	{
		public TimerFloat timerBuySlots;
		public List<SportAgencySellSlot> slotsSell = new List<SportAgencySellSlot>();
		public List<SportAgencyBuySlot> slotsBuy = new List<SportAgencyBuySlot>();

		public void InitDefaultItems(GenerateRandomName generateRandomName, Dictionary<SportsmanType, SportsmanData> members)
		{
			for (var i = 0; i < 10; i++)
			{
				slotsSell.Add(new SportAgencySellSlot());
				// Indices 0 and 1 start Locked; indices 2 to 9 start TrainingRequired.
				slotsSell[i].state = i < 2 ? SportAgencySellSlot.State.Locked : SportAgencySellSlot.State.TrainingRequired;
			}

			var allocCount = 4;
			for (int i = 0; i < allocCount; i++)
			{
				slotsBuy.Add(new SportAgencyBuySlot());
			}

			RefreshBuySlots(generateRandomName, members);
		}

		public void RefreshBuySlots(GenerateRandomName generateRandomName, Dictionary<SportsmanType, SportsmanData> members)
		{
			for (int i = 0; i < slotsBuy.Count; i++)
			{
				slotsBuy[i].isSold = false;
				RandomizeBuySlot(i, generateRandomName, members);
			}

			timerBuySlots = new TimerFloat(14400f);
		}

		public void RandomizeBuySlot(int idx, GenerateRandomName generateRandomName, Dictionary<SportsmanType, SportsmanData> members)
		{
			SportAgencyRndSlots.Init(members);

			if (idx < slotsBuy.Count)
			{
				var slot = slotsBuy[idx];
				slot.type = SportAgencyRndSlots.GetRndType();
				// Integer Random.Range excludes the upper bound, so the gender value is 0 or 1.
				slot.gender = (PersonAppearance.Gender)Random.Range(0, 2);
				slot.name = generateRandomName(slot.gender, true);
				// Base coins are multiplied by a factor from 2.8 to 4.2 and rounded up: base 100
				// with factor 3.05 gives a price of 305.
				int cost = Mathf.CeilToInt(DataTables.instance.sportsmen[slot.type].coins * Random.Range(2.8f, 4.2f));
				slot.cost = new Cost(Cost.CostType.CoinsOnly, cost, 0);
			}
			else
			{
				Debug.LogError("RandomizeBuySlot : wrong idx");
			}
		}
	}
}
