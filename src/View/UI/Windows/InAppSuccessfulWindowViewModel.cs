/*
 * Drives the window shown while an in-app purchase finishes. WaitForTransactionEnd subscribes to
 * the success and failure signals. On success the item is granted, its icon and price are shown,
 * and an event goes to the attached PlayMaker state machine, after which AnimationComplete allows
 * closing. On failure closing is allowed and ReadyToClose is called at once. Awake starts a
 * ten-second timer that closes the window if neither outcome has arrived, and txIsOver stops that
 * timer from acting once one has.
 */
using System.Threading.Tasks;

using JetBrains.Annotations;

using System.Diagnostics.CodeAnalysis;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;

using DebuggerBrowsableAttribute = System.Diagnostics.DebuggerBrowsableAttribute;
using DebuggerBrowsableState = System.Diagnostics.DebuggerBrowsableState;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.View.UI.Windows
{
    [Binding]
    [SuppressMessage("ReSharper", "ClassNeverInstantiated.Global")]
    public class InAppSuccessfulWindowViewModel : WindowViewModel
    {
        /// <summary>
        /// Event name sent to the state machine when a purchase succeeds.
        /// </summary>
        private const string Ev = "SHOWIAP";

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private InAppTransactionSuccessful inAppTransactionSuccessful;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private InAppTransactionFailed inAppTransactionFailed;
        private PlayMakerFSM fsm;

        /// <summary>
        /// Guards OnDestroy: RemoveListener is called only when WaitForTransactionEnd has run.
        /// </summary>
        private bool isSubscribed;
        private bool txIsOver;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool closingAllowed;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Sprite icon;

	    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ItemPriceViewModel currencies = ItemPriceViewModel.Default;

	    [global::Inject]
	    public InAppTransactionSuccessful InAppTransactionSuccessful
	    {
		    get
		    {
			    return inAppTransactionSuccessful;
		    }
		    set
		    {
			    if (Equals(inAppTransactionSuccessful, value))
			    {
				    return;
			    }
			    inAppTransactionSuccessful = value;
			    OnPropertyChanged("InAppTransactionSuccessful");
		    }
	    }
	    
	    [global::Inject]
	    public InAppTransactionFailed InAppTransactionFailed
	    {
		    get
		    {
			    return inAppTransactionFailed;
		    }
		    set
		    {
			    if (Equals(inAppTransactionFailed, value))
			    {
				    return;
			    }
			    inAppTransactionFailed = value;
			    OnPropertyChanged("InAppTransactionFailed");
		    }
	    }
	    
	    public bool ClosingAllowed
	    {
		    get
		    {
			    return closingAllowed;
		    }
		    private set
		    {
			    if (closingAllowed == value)
			    {
				    return;
			    }
			    closingAllowed = value;
			    OnPropertyChanged("ClosingAllowed");
		    }
	    }

	    [Binding]
	    public Sprite Icon
	    {
		    get
		    {
			    return icon;
		    }
		    private set
		    {
			    if (Equals(icon, value))
			    {
				    return;
			    }
			    icon = value;
			    OnPropertyChanged("Icon");
		    }
	    }

	    [Binding]
	    public ItemPriceViewModel Currencies
	    {
		    get
		    {
			    return currencies;
		    }
		    private set
		    {
			    if (Equals(currencies, value))
			    {
				    return;
			    }
			    currencies = value;
			    OnPropertyChanged("Currencies");
		    }
	    }

        protected override void Awake()
        {
            base.Awake();
            Icon = Icons.General.AnyExercise;
            fsm = GetComponent<PlayMakerFSM>();
            // The continuation runs through the current synchronization context, so
            // CloseIfNothingHappens executes on the thread that called Awake rather than on a pool
            // thread.
            Task.Delay(10000).ContinueWith(CloseIfNothingHappens, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void CloseIfNothingHappens(Task obj)
        {
            // Unity's object bool check is false once this component is destroyed, so a timer that
            // outlives the window does nothing.
            if (!this) return;
            if (txIsOver) return;
            ClosingAllowed = true;
            ReadyToClose();
        }

        public void OnTransactionComplete(InAppItem item)
        {
            txIsOver = true;
            item.GiveToPlayer(true);
            Icon = item.Icon;
            Currencies = new ItemPriceViewModel(item.Currencies);
            // Closing stays disallowed here; AnimationComplete enables it later.
            fsm.SendEvent(Ev);
        }

	    [UsedImplicitly]
        public void AnimationComplete()
        {
            // This is the step that lets a successful purchase window close, since
            // OnTransactionComplete leaves ClosingAllowed false.
            ClosingAllowed = true;
        }

        public void WaitForTransactionEnd()
        {
            isSubscribed = true;
            InAppTransactionSuccessful.AddListener(OnTransactionComplete);
            InAppTransactionFailed.AddListener(OnTransactionFailed);
        }

        private void OnTransactionFailed(InAppItem inAppItem)
        {
            // Marking the transaction over stops the pending timer from calling ReadyToClose a
            // second time.
            txIsOver = true;
            ClosingAllowed = true;
            ReadyToClose();
        }

        protected override void OnDestroy()
        {
            if (isSubscribed)
            {
                InAppTransactionSuccessful.RemoveListener(OnTransactionComplete);
                InAppTransactionFailed.RemoveListener(OnTransactionFailed);
            }
        }
    }
}
