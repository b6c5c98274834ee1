/*
 * Base for the creators that turn a config entry into a wheel item, with shared helpers that scale
 * amounts by player level and pick random elements.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Logic.PlayerProfile;

namespace GalraLio.MyGym.Logic.WheelOfFortune
{
    public abstract class WheelItemCreator
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        private readonly Random random = new Random();
        
        public virtual bool CanCreate => true;

        public abstract WheelItem Create(WheelItemConfig config);

        protected int CalculateAmount(WheelItemConfig config)
        {
            // Example: value 100, level 10 and coefficient 5 give 150; Math.Round by default
            // rounds halves to the even number.
            var amount = config.Value + (int) Math.Round(PlayerProfile.level * config.LevelCoefficient);

            if (config.Dispersion != 0)
            {
                // With dispersion 20, floor(150*20/200) is 15, so Next(135, 165) yields 135 to
                // 164, because the upper bound is exclusive.
                var dispersion = (int) Math.Floor(amount * config.Dispersion / 200f);
                amount = random.Next(amount - dispersion, amount + dispersion);
            }

            return amount;
        }

        protected T RandomFrom<T>(List<T> elements)
        {
            // An empty list makes Next return 0, so indexing throws; the factory catches that and
            // returns its default item.
            return elements[random.Next(0, elements.Count)];
        }
    }
}
