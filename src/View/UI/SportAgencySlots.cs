/*
 * Views for the agency's buy and sell slots. Each is a list item that reports taps and timeouts to
 * its owner through Action<int> callbacks carrying the item's idx. The buy slot runs its own
 * countdown: setting isSold starts refillDelay seconds, and Update raises TimeOut_Callback once
 * they run out. The sell slot instead follows a TimerFloat given by the owner, prints its
 * remaining time each frame and raises its own TimeOut_Callback once the timer reaches zero. The
 * two list classes only fix the item type of UIViewSubList.
 */
using System;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Core.Timer;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.SportAgency;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public class SportAgencyBuySlotsList : UIViewSubList<SportAgencyBuySlotView>
    {
    }

    public class SportAgencySellSlotsList : UIViewSubList<SportAgencySellSlotView>
    {
    }

    /// <summary>
    /// A sportsman offered by the agency: who, the price, how many of that type the club has free.
    /// A tap buys it (OnClickCallback). A sold offer is shown for refillDelay seconds and then
    /// TimeOut_Callback asks for a new one.
    /// </summary>
    public class SportAgencyBuySlotView : UIBaseViewListItem
    {
        [SerializeField] protected Image iconImage;
        [SerializeField] protected Text nameText;
        [SerializeField] protected Text priceText;
        [SerializeField] protected Image priceIcon;
        [SerializeField] protected Text countText;
        [SerializeField] protected GameObject soldMark;
        /// <summary>
        /// Seconds a sold offer stays marked before TimeOut_Callback fires; it can be set per
        /// prefab in the Inspector.
        /// </summary>
        [SerializeField] protected float refillDelay = 3f;

        private bool sold;
        private float soldLeft;

        public Action<int> TimeOut_Callback;

        public SportsmanType icon
        {
            set { iconImage.sprite = SingletonResource<GUICollections>.instance.sportsmenIcons.GetSportsmanIcon(value); }
        }

        public string text
        {
            set { nameText.text = value; }
        }

        public Cost cost
        {
            set
            {
                priceText.text = value.value.ToString();
                priceIcon.sprite = value.Icon;
            }
        }

        public int count
        {
            set { countText.text = value.ToString(); }
        }

        public bool isSold
        {
            set
            {
                // The countdown starts only on a change from unsold to sold, so setting true again
                // while sold does not restart it. For example, with refillDelay 3, a second true
                // after 2 seconds still times out 1 second later.
                if (value && !sold)
                    soldLeft = refillDelay;
                // Setting false stops Update's countdown without calling TimeOut_Callback.
                sold = value;
                soldMark.SetActive(value);
            }
        }

        protected void Update()
        {
            if (!sold)
                return;

            soldLeft -= Time.deltaTime;
            if (soldLeft <= 0f)
            {
                // Clearing sold makes Update return early from the next frame on, so the callback
                // fires once per sale. soldMark is not touched here and stays as it was until
                // isSold is set again.
                sold = false;
                TimeOut_Callback?.Invoke(idx);
            }
        }
    }

    /// <summary>
    /// A sell slot of the agency: locked (with its unlock price), waiting for a sportsman, or
    /// selling one with a timer; the coins are claimed once the sale is complete.
    /// </summary>
    public class SportAgencySellSlotView : UIBaseViewListItem
    {
        [SerializeField] protected GameObject lockedPart;
        [SerializeField] protected GameObject sellPart;
        [SerializeField] protected GameObject trainingRequiredPart;
        [SerializeField] protected Text unlockPriceText;
        [SerializeField] protected Image unlockPriceIcon;
        [SerializeField] protected Image sportsmanIcon;
        [SerializeField] protected Text priceText;
        [SerializeField] protected Text timerText;
        [SerializeField] protected Button btnUnlock;
        [SerializeField] protected Button btnSell;
        [SerializeField] protected Button btnClaim;

        private TimerFloat sellTimer;

        public Action<int> Sell_Callback;
        public Action<int> TimeOut_Callback;
        public Action<int> Claim_Callback;
        public Action<int> Unlock_Callback;

        public Cost unlockCost
        {
            set
            {
                unlockPriceText.text = value.value.ToString();
                unlockPriceIcon.sprite = value.Icon;
            }
        }

        /// <summary>
        /// Exactly one of the three parts is shown for each listed state; any other value hides all
        /// three.
        /// </summary>
        public SportAgencySellSlot.State state
        {
            set
            {
                lockedPart.SetActive(value == SportAgencySellSlot.State.Locked);
                sellPart.SetActive(value == SportAgencySellSlot.State.Sell);
                trainingRequiredPart.SetActive(value == SportAgencySellSlot.State.TrainingRequired);
            }
        }

        public SportsmanType sportType
        {
            set { sportsmanIcon.sprite = SingletonResource<GUICollections>.instance.sportsmenIcons.GetSportsmanIcon(value); }
        }

        public int price
        {
            set { priceText.text = value.ToString(); }
        }

        /// <summary>The running sale; when it ends, TimeOut_Callback is called once.</summary>
        public TimerFloat timer
        {
            // Assigning null stops the countdown and hides the timer text. A non-null timer shows
            // the text and is counted by Update from the next frame.
            set
            {
                sellTimer = value;
                timerText.gameObject.SetActive(value != null);
            }
        }

        public bool btnSellOn
        {
            set { btnSell.gameObject.SetActive(value); }
        }

        public bool btnClaimOn
        {
            set { btnClaim.gameObject.SetActive(value); }
        }

        protected new void Awake()
        {
            base.Awake();
            // Each button reports the slot's idx at the time of the tap, so one handler on the
            // owner can serve every slot.
            btnUnlock.onClick.AddListener(() => Unlock_Callback?.Invoke(idx));
            btnSell.onClick.AddListener(() => Sell_Callback?.Invoke(idx));
            btnClaim.onClick.AddListener(() => Claim_Callback?.Invoke(idx));
        }

        protected void Update()
        {
            if (sellTimer == null)
                return;

            timerText.text = PrintHelper.GetTimeString(sellTimer.SecondsToFinish);
            if (sellTimer.SecondsToFinish <= 0f)
            {
                // The timer is cleared before the callback, so a new timer that the callback
                // assigns for the next sale is not wiped, and the timeout fires only once. The
                // text keeps its last printed value.
                sellTimer = null;
                TimeOut_Callback?.Invoke(idx);
            }
        }
    }
}
