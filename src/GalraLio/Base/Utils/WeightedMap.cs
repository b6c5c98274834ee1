using System;
using System.Collections.Generic;
using System.Linq;

namespace Galralio.Base.Utils
{
    /// <summary>
    /// Weighted random pick over the items added: an item is drawn with the chance of its weight in
    /// the total weight. Add without a weight counts as weight 1.
    /// </summary>
    public class WeightedMap<T> : IProbabilityMap<T>
    {
        private readonly Random random;
        private readonly List<KeyValuePair<T, int>> entries = new List<KeyValuePair<T, int>>();

        public WeightedMap(Random random)
        {
            this.random = random;
        }

        public IEnumerable<T> Values => entries.Select(entry => entry.Key).Distinct();

        public void Add(T t, int weight)
        {
            entries.Add(new KeyValuePair<T, int>(t, weight));
        }

        public void Add(T t)
        {
            Add(t, 1);
        }

        public void Remove(T t)
        {
            entries.RemoveAll(entry => EqualityComparer<T>.Default.Equals(entry.Key, t));
        }

        public void Clear()
        {
            entries.Clear();
        }

        /// <summary>
        /// Items of weight zero or less are never drawn; with no positive weight the default of T
        /// is returned.
        /// </summary>
        public T Get()
        {
            int total = entries.Where(entry => entry.Value > 0).Sum(entry => entry.Value);
            if (total <= 0)
                return default(T);

            int roll = random.Next(total);
            foreach (var entry in entries)
            {
                if (entry.Value <= 0)
                    continue;
                if (roll < entry.Value)
                    return entry.Key;
                roll -= entry.Value;
            }

            return default(T);
        }
    }
}
