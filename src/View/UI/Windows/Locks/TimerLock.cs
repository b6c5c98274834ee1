using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    /// <summary>
    /// Блокировка времени
    /// </summary>
    public class TimerLock : Lock
    {
        /// <summary>
        /// Блокировка времени
        /// </summary>
        public TimerLock(ISkippable skippable)
        {
            // This goes through the property setter so that bound views receive change notices for
            // price, time and skippable.
            Skippable = skippable;
        }

        /// <summary>
        /// Является ли блокировка, где нужно ждать (например, время)
        /// </summary>
        public override bool IsLockedByTime { get { return true; } }

        /// <summary>
        /// Цена пропуска блокировки, в случае возможности прапуска
        /// </summary>
        public override int SkipPrice => Skippable.SkipCost?.value ?? 0;

        /// <summary>
        /// Блокировка, где нужно ждать (например, время)
        /// </summary>
        public ISkippable Skippable
        {
            get { return skippable; }
            private set
            {
                skippable = value;
                
                // Notify the derived properties first because both read the new skippable;
                // "Skippable" itself is raised last.
                OnPropertyChanged("SkipPrice");
                OnPropertyChanged("TimeTillUnlock");
                OnPropertyChanged("Skippable");
            }
        }
        private ISkippable skippable;

        /// <summary>
        /// Строковое значение времени, до которого Lock становится неактивным
        /// </summary>
        [Binding]
        public override string TimeTillUnlock
        {
            get
            {
                // This is recomputed on every read, so the text stays current only while something
                // raises TimeTillUnlock again.
                return PrintHelper.GetTimeString(Skippable.TimeLeft);
            }
        }

        /// <summary>
        /// Заблокирован ли еще
        /// </summary>
        public override bool StillLocked(ShopItem item, ShoppingProvider shop)
        {
            // Only sport resource items can carry a shop timer, so any other item type counts as
            // unlocked.
            var prod = item as SportResourceShopItem;
            if (prod == null)
                return false;
            var timer = shop.GetTimerForItem(prod);
            // The item stays locked for as long as the shop still holds a timer for it.
            return timer != null;
        }
    }
}
