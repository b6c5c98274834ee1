/*
 * Shows a queue of special offers one at a time inside a single window. SpecialOffersWindow passes
 * its requested offer types to SpecialOffersViewModel.ShowOffers, which fetches the available
 * offers from the provider and queues them. For each offer it picks a prefab by ViewId,
 * instantiates it under its own transform, calls Init and subscribes CloseOffer to the view's
 * OfferViewed event. CloseOffer then asks the current view to destroy itself and, when the view
 * agrees, moves on to the next offer; an empty queue hides the window. OfferViewModel shows coins,
 * bucks, time left and price and can start a purchase. PromoOfferViewModel plays an advertising
 * promo and agrees to be destroyed only after that promo has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.SpecialOffers;
using GalraLio.MyGym.View.UI.Windows.General;
using UnityEngine;
using UnityWeld.Binding;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.View.UI.Windows.Offers
{
    using StrangeView = strange.extensions.mediation.impl.View;

    /// <summary>
    /// Generic offer view model. Spawned from special offers view.
    /// </summary>
    [Binding]
    public class OfferViewModel : StrangeView, IOfferViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Signal dispatched by Buy with the offer's shop item.
        /// </summary>
        [Inject]
        public TryToBuyInAppItem TryToBuyInAppItem
        {
            get { return tryToBuyInAppItem;  }
            set
            {
                if (Equals(tryToBuyInAppItem, value)) return;

                tryToBuyInAppItem = value;
                OnPropertyChanged("TryToBuyInAppItem");
            }
        }

        [Inject]
        public IDateTime DateTime
        {
            get { return dateTime; }
            set
            {
                if (Equals(dateTime, value)) return;

                dateTime = value;

                // TimeLeft reads DateTime.Now, so replacing the clock also re-raises TimeLeft.
                OnPropertyChanged("TimeLeft");
                OnPropertyChanged("DateTime");
            }
        }

        /// <summary>
        /// Matched against IOffer.ViewId by SpecialOffersViewModel.ChooseViewModelFor to decide
        /// whether this prefab is used for an offer.
        /// </summary>
        [SerializeField, EditorAssigned]
        protected string viewId;
        public string ViewId => viewId;

        /// <summary>
        /// When true, Start scales the view from zero to full size over 0.3 seconds with an
        /// easeOutBack curve.
        /// </summary>
        [SerializeField, EditorAssigned]
        private bool animateOnShow = true;

        /// <summary>
        /// True only when the count is above zero, so an offer with zero coins reports false here.
        /// </summary>
        [Binding]
        public bool HasCoins => Offer.Content.Coins > 0;
        [Binding]
        public int Coins => Offer.Content.Coins;
        [Binding]
        public bool HasBucks => Offer.Content.Bucks > 0;
        [Binding]
        public int Bucks => Offer.Content.Bucks;
        /// <summary>
        /// No timer in this class raises TimeLeft; it is re-raised only when Offer or DateTime is
        /// set.
        /// </summary>
        [Binding]
        public string TimeLeft
        {
            get
            {
                var expirationTime = Offer.Info.Limit.ExpirationTime;
                var now = DateTime.Now;
                // Once expiration is at or before now, this returns "Last Chance!" instead of
                // formatting a negative span. For example, expiration at 10:30 and now at 10:00
                // passes a 30-minute span to PrintHelper.
                return expirationTime <= now ? "Last Chance!" : PrintHelper.GetTimeString(expirationTime - now);
            }
        }

        /// <summary>
        /// Assigned in Init(SpecialOffer) and used by Buy; it stays null until Init runs.
        /// </summary>
        private OfferShopItem shopItem;

        [Binding]
        public string Price
        {
            get { return price;  }
            private set
            {
                // An ordinal comparison, so only an exact character change raises Price.
                if (string.Equals(price, value, StringComparison.Ordinal)) return;
                
                price = value;
                OnPropertyChanged("Price");
            }
        }

        public event Action OfferViewed
        {
            add => onOfferViewed += value;
            remove => onOfferViewed -= value;
        }

        /// <summary>
        /// This view always destroys itself and returns true, so the container always advances past
        /// a generic offer when closing it.
        /// </summary>
        public bool TryDestroying()
        {
            Destroy(gameObject);
            return true;
        }

        /// <summary>
        /// The offer must be a SpecialOffer. Otherwise the as-cast yields null, and
        /// Init(SpecialOffer) then reads ShopItem from it.
        /// </summary>
        public void Init(IOffer next) => Init(next as SpecialOffer);

        private SpecialOffer Offer
        {
            get
            {
                return offer;
            }
            set
            {
                // Changing the offer re-raises every binding derived from it (coins, bucks and
                // time left) as well as Offer itself.
                if (Equals(offer, value)) return;
                
                offer = value;

                OnPropertyChanged("HasCoins");
                OnPropertyChanged("Coins");
                OnPropertyChanged("HasBucks");
                OnPropertyChanged("Bucks");
                OnPropertyChanged("TimeLeft");

                OnPropertyChanged("Offer");
            }
        }
        
        /// <summary>
        /// Sets Offer first so that the bindings refresh, then takes the shop item and shows its
        /// localized price.
        /// </summary>
        public void Init(SpecialOffer specialOffer)
        {
            Offer = specialOffer;
            shopItem = specialOffer.ShopItem;
            Price = shopItem.LocalizedPrice;
        }

        /// <summary>
        /// Only raises OfferViewed; destroying the view and showing the next offer are left to the
        /// subscriber, CloseOffer.
        /// </summary>
        [Binding]
        public void Close() => onOfferViewed();

        /// <summary>
        /// Starts a purchase of the stored shop item without closing the view.
        /// </summary>
        [Binding]
        public void Buy() => TryToBuyInAppItem.Dispatch(shopItem);

        protected override void Start()
        {
            base.Start();
            if (animateOnShow)
            {
                LeanTween.scale(gameObject, Vector3.one, 0.3f).setFrom(Vector3.zero).setEase(LeanTweenType.easeOutBack);
            }
        }

        /// <summary>
        /// Starts as an empty delegate, so Close can invoke it with no null check even when nothing
        /// has subscribed.
        /// </summary>
        private Action onOfferViewed = () => { };

        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value;    }
            remove { propertyChanged -= value; }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local before the null check, so the invocation uses the
            // same delegate that was tested.
            var handler = propertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private TryToBuyInAppItem tryToBuyInAppItem;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IDateTime dateTime;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private string price = string.Empty;
        /// <summary>
        /// Gives the bindings an offer to read before Init replaces it.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SpecialOffer offer = new SpecialOffer(SpecialOfferInfo.Empty, SpecialOfferState.Waiting);
    }

    [Binding]
    public class PromoOfferViewModel : StrangeView, IOfferViewModel, INotifyPropertyChanged
    {
        /// <summary>
        /// Used by Start to show the promo for the offer's placement.
        /// </summary>
        [Inject]
        public LogicAdvertisements LogicAdvertisements
        {
            get { return logicAdvertisements; }
            set
            {
                if (Equals(logicAdvertisements, value)) return;

                logicAdvertisements = value;
                OnPropertyChanged("LogicAdvertisements");
            }
        }

        [Inject]
        public IDateTime DateTime
        {
            get { return dateTime; }
            set
            {
                if (Equals(dateTime, value)) return;

                dateTime = value;
                OnPropertyChanged("DateTime");
            }
        }

        [SerializeField, EditorAssigned]
        protected string viewId;

        public string ViewId => viewId;

        public event Action OfferViewed
        {
            add { onOfferViewed += value;    }
            remove { onOfferViewed -= value; }
        }

        /// <summary>
        /// Refuses destruction and returns false until the promo has finished and IsClosed is set.
        /// A background click while the promo is still playing therefore leaves this view as the
        /// current offer.
        /// </summary>
        public bool TryDestroying()
        {
            if (!isClosed) return false;

            Destroy(gameObject);
            return true;
        }

        /// <summary>
        /// Same cast as in OfferViewModel: anything that is not a SpecialOffer arrives as null.
        /// </summary>
        public void Init(IOffer next) => Init(next as SpecialOffer);

        private SpecialOffer Offer
        {
            get { return offer;  }
            set
            {
                if (Equals(offer, value)) return;

                offer = value;
                OnPropertyChanged("Offer");
            }
        }

        private OfferShopItem shopItem;

        public void Init(SpecialOffer specialOffer) => Offer = specialOffer;

        /// <summary>
        /// Runs when the promo task completes, whatever its outcome, because the continuation is
        /// registered without options. IsClosed is set before OfferViewed is raised, so that
        /// CloseOffer's call to TryDestroying succeeds.
        /// </summary>
        private void Close(Task showPromoTask)
        {
            Debug.Log("Promo has been shown. Closing vm.");
            IsClosed = true;
            onOfferViewed();
        }

        public bool IsClosed
        {
            get { return isClosed; }
            set
            {
                if (isClosed == value) return;

                isClosed = value;
                OnPropertyChanged("IsClosed");
            }
        }

        protected override void Start()
        {
            base.Start();
            
            // Reads the placement from Offer, which Init must have set. The container calls Init
            // right after Instantiate, which is before Unity runs Start.
            var placement = Offer.Info.Placement;
            Debug.Log($"Showing unity promo with placement: {placement}");
            var showTask = LogicAdvertisements.ShowPromoAsync(placement);
            // The continuation is scheduled on the current synchronization context, so Close and
            // the Destroy it leads to run on the thread that called Start rather than on a pool
            // thread.
            showTask.ContinueWith((Action<Task>)Close, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private Action onOfferViewed = () => { };

        [NonSerialized]
        private PropertyChangedEventHandler propertyChanged;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { propertyChanged += value;    }
            remove { propertyChanged -= value; }
        }

        public virtual void OnPropertyChanged(string propertyName)
        {
            var handler = propertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private LogicAdvertisements logicAdvertisements;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IDateTime dateTime;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool isClosed;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private SpecialOffer offer = new SpecialOffer(new SpecialOfferInfo(), SpecialOfferState.Waiting);
    }

    public class SpecialOffersViewModel : WindowViewModel
    {
        /// <summary>
        /// Supplies the offers for each requested type; ShowOffers takes its result as the new
        /// queue.
        /// </summary>
        [Inject]
        public IOffersProvider SpecialOffers
        {
            get { return specialOffers;  }
            set
            {
                if (Equals(specialOffers, value)) return;

                specialOffers = value;
                OnPropertyChanged("SpecialOffers");
            }
        }

        [Inject]
        public WindowHideRequest WindowHideRequest
        {
            get { return windowHideRequest; }
            set
            {
                if (Equals(windowHideRequest, value)) return;

                windowHideRequest = value;
                OnPropertyChanged("WindowHideRequest");
            }
        }

        /// <summary>
        /// Fallback view, used for offers with no ViewId or with an id that matches no custom
        /// prefab.
        /// </summary>
        [SerializeField, EditorAssigned]
        protected OfferViewModel genericOfferPrefab;
        /// <summary>
        /// Only entries that implement IOfferViewModel are considered when matching a ViewId.
        /// </summary>
        [SerializeField, EditorAssigned]
        protected List<StrangeView> customOfferPrefabs;

        /// <summary>
        /// Offers waiting to be shown; the next one is always taken from index 0.
        /// </summary>
        private List<IOffer> offersQueue = new List<IOffer>();
        private IOfferViewModel currentOffer;

        /// <summary>
        /// Replaces the whole queue with the provider's result and shows its first offer. An empty
        /// result hides the window at once.
        /// </summary>
        public void ShowOffers(OfferType[] offers)
        {
            offersQueue = SpecialOffers.GetAvailableOffersByType(offers);
            TryShowNextOffer();
        }

        /// <summary>
        /// Handler for OfferViewed and the background click. It unsubscribes and advances to the
        /// next offer only when the view was destroyed; a view that refuses stays current.
        /// </summary>
        public void CloseOffer()
        {
            if (currentOffer != null && !currentOffer.TryDestroying()) return;
            if (currentOffer != null) currentOffer.OfferViewed -= CloseOffer;
            TryShowNextOffer();
        }

        /// <summary>
        /// Takes the front of the queue. For example, with [A, B] it shows A and leaves [B]; when A
        /// closes it shows B; when B closes the queue is empty and the hide request is dispatched.
        /// </summary>
        private void TryShowNextOffer()
        {
            if (!offersQueue.Any())
            {
                WindowHideRequest.Dispatch();
                return;
            }

            var nextOffer = offersQueue[0];
            offersQueue.RemoveAt(0);

            var nextViewModel = ChooseViewModelFor(nextOffer);
            // The prefab is cast to Object because Instantiate needs a Unity object. It is
            // parented to this window with worldPositionStays false, so it keeps its local layout.
            currentOffer = (IOfferViewModel)Instantiate((Object) nextViewModel, transform, false);

            // Init runs before the subscription and before the new view's Start.
            currentOffer.Init(nextOffer);
            currentOffer.OfferViewed += CloseOffer;
        }

        /// <summary>
        /// A null ViewId goes straight to the generic prefab. Otherwise the first custom prefab
        /// whose ViewId equals the offer's is chosen, and the generic prefab is used when none
        /// matches.
        /// </summary>
        private IOfferViewModel ChooseViewModelFor(IOffer offer)
        {
            if (offer.ViewId == null) return genericOfferPrefab;
            return customOfferPrefabs.OfType<IOfferViewModel>().FirstOrDefault(model => model.ViewId == offer.ViewId) ??
                   genericOfferPrefab;
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private IOffersProvider specialOffers;
        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private WindowHideRequest windowHideRequest;
    }

    public class SpecialOffersWindow : Window<SpecialOffersViewModel, SpecialOffersWindowOptions>
    {
        public override LeanTweenType? TweenType => LeanTweenType.notUsed;
        public override WindowType Type => new WindowTypes.SpecialOffers();

        /// <summary>
        /// By default the window asks for all four offer kinds, in the order listed.
        /// </summary>
        protected override SpecialOffersWindowOptions DefaultOptions => new SpecialOffersWindowOptions {
            Offers = new[] {
                OfferType.Season,
                OfferType.Generic,
                OfferType.Promo,
                OfferType.UnityPromo
            }
        };
        /// <summary>
        /// Hands the requested offer types to the view model, which starts the queue.
        /// </summary>
        protected override void ParseOptions(SpecialOffersWindowOptions options) => ViewModel.ShowOffers(options.Offers);

        /// <summary>
        /// A background click follows the same path as a view's own close, so a promo that has not
        /// finished keeps the click from advancing.
        /// </summary>
        public override void OnBackgroundClick()
        {
            ViewModel.CloseOffer();
        }
    }

    public class SpecialOffersWindowOptions : IWindowOptions
    {
        public OfferType[] Offers { get; set; }
    }
}
