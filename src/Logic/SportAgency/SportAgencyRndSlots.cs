/*
 * Picks a random sportsman type with a weight inversely proportional to its coin value, so cheaper
 * types come up more often. Init builds the weighted table once from a type-to-data map, and
 * GetRndType draws a number against the cumulative weights.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using UnityEngine;

namespace GalraLio.MyGym.Logic.SportAgency
{
    public static class SportAgencyRndSlots
    {
        class RndItem
        {
            public SportsmanType type;
            public int probability;
        }

        static List<RndItem> items = new List<RndItem>();
        /// <summary>
        /// Stays zero until Init succeeds, and serves as the flag that stops Init from running more
        /// than once; later calls are ignored even with a different map.
        /// </summary>
        static int sumProbability = 0;

        public static void Init(Dictionary<SportsmanType, SportsmanData> members)
        {
            if (sumProbability != 0)
                return;

            if (members == null || members.Count == 0)
            {
                Debug.LogError("Can't init SportAgencyRndSlots bcs of void table");
                // With a null or empty map, the table falls back to Sportsman_0 alone.
                members = new Dictionary<SportsmanType, SportsmanData>();
                members.Add(SportsmanType.Sportsman_0, DataTables.instance.sportsmen[SportsmanType.Sportsman_0]);
            }

            Dictionary<SportsmanType, SportsmanData> src = members;
            int min = src.Aggregate(int.MaxValue, (int current, KeyValuePair<SportsmanType, SportsmanData> mem) =>
            {
                return Mathf.Min(current, mem.Value.coins);
            });

            RndItem[] array = src.Select(i =>
            {
                RndItem item = new RndItem();
                item.type = i.Key;
                // Each weight is the cheapest coin value divided by this type's value, times 1000,
                // truncated. For example, with a minimum of 100, a type worth 400 gets 250 and the
                // cheapest gets 1000.
                item.probability = (int)(((float)min / (float)i.Value.coins) * 1000f);
                return item;
            }).ToArray<RndItem>();
            items.AddRange(array);

            sumProbability = array.Sum(i => i.probability);
        }

        public static SportsmanType GetRndType()
        {
            // Random.Range with ints excludes the upper bound, so the roll lies in 0 to
            // sumProbability minus 1. Each item owns the interval from its running sum up to that
            // sum plus its weight. For example, with weights 1000 and 250, a roll of 1100 misses 0
            // to 999 and lands in 1000 to 1249, the second type.
            int probability = Random.Range(0, sumProbability);
            int sum = 0;
            foreach (var item in items)
            {
                if (probability >= sum && probability < sum + item.probability)
                {                    
                    return item.type;
                }
                sum += item.probability;
            }

            RndItem value = items[items.Count - 1];
            if (probability > sum && probability < sum + value.probability)            
                return value.type;
            
            Debug.LogError("ACHTUNG! SportAgencyRndSlots");

            return SportsmanType.Sportsman_0;
        }
    }
}
