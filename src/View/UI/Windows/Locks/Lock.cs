/*
 * Base for the lock states a shop item can show, with UnityWeld views binding to its members.
 * Every member has a default that means "locked, for no particular reason". Each subclass
 * overrides only its own flag and the matching requirement.
 */
using System.ComponentModel;
using UnityWeld.Binding;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;

namespace GalraLio.MyGym.View.UI.Windows.Locks
{
    [Binding]
    public abstract class Lock : INotifyPropertyChanged
    {
        /// <summary>
        /// Defaults to true, so a subclass stays locked unless it overrides this; NoLock is the
        /// override that returns false.
        /// </summary>
        [Binding] public virtual bool IsLocked => true;
        [Binding] public virtual bool IsLockedByLevel => false;
        [Binding] public virtual bool IsLockedByGymExpand => false;
        [Binding] public virtual bool IsLockedByGymSize => false;
        [Binding] public virtual bool IsLockedByTime => false;

        [Binding] public virtual string RoomNeeded => string.Empty;
        [Binding] public virtual string TimeTillUnlock => string.Empty;

        [Binding] public virtual int LevelNeeded => 0;
        [Binding] public virtual int GymSizeNeeded => 0;
        [Binding] public virtual int SkipPrice => 0;

        /// <summary>
        /// The base answer is always true, so a lock can only be lifted by a subclass that
        /// overrides this to check the item and the shop.
        /// </summary>
        public virtual bool StillLocked(ShopItem item, ShoppingProvider shop)
        {
            return true;
        }

        [field: System.NonSerialized] public event PropertyChangedEventHandler PropertyChanged;

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local so a listener that unsubscribes between the check
            // and the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
