/*
 * Drives a bank window that lists buyable currency packs for one currency and shows the player's
 * coin and fit-buck balances. Dependencies arrive through injected properties and must be set
 * before Show runs, because Show reads Shop, Binder and Wallet. Show filters the default shop's
 * bank items to packs of the chosen currency, may swap the first one for a free pack, rebuilds the
 * bound Items list and then reloads both balances. CheckAndReportNetworkState tells the hosting
 * window whether to stay open.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;
using GalraLio.MyGym.Logic.PlayerProfile.Facade;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Windows.General;
using GalraLio.Utils;
using UnityWeld.Binding;
using strange.extensions.injector.api;

namespace GalraLio.MyGym.View.UI.Windows
{
	[Binding]
	public class BankViewModel : WindowViewModel
	{
	    [Inject]
	    public ILogicPlayerProfile PlayerProfile
	    {
	        get { return playerProfile; }
	        // Unlike the other setters, this one has no equality check, so assigning the same
	        // profile still raises a change; Start relies on that.
	        set
	        {
	            playerProfile = value;
	            OnPropertyChanged("PlayerProfile");
	        }
	    }
	    
		[Inject]
		public IWallet Wallet
		{
			get { return wallet; }
			set
			{
				if (Equals(wallet, value))
				{
				    return;
				}
			    
				wallet = value;
				OnPropertyChanged("Wallet");
			}
		}
		
		[Inject]
		public ShoppingProvider Shop
		{
			get { return shop; }
			set
			{
				if (Equals(shop, value))
                {
                    return;
                }
                
                shop = value;
                OnPropertyChanged("Shop");
			}
		}

		[Inject]
		public IInjectionBinder Binder
		{
			get { return binder; }
			set
			{
				if (Equals(binder, value))
				{
				    return;
				}
			    
				binder = value;
				OnPropertyChanged("Binder");
			}
		}
		
		[Inject]
        public ReportNetworkStatus ReportNetworkStatus
        {
            get { return reportNetworkStatus; }
            set
            {
                if (Equals(reportNetworkStatus, value))
                {
                    return;
                }
                
                reportNetworkStatus = value;
                OnPropertyChanged("ReportNetworkStatus");
            }
        }		

		[Binding]
		public string WindowTitle
		{
			get { return Loc.Get("bankHeader"); }
		}

		[Binding]
		public int Coins
		{
			get { return coins; }
			set
			{
				if (coins == value)
				{
					return;
				}

				coins = value;
				OnPropertyChanged("Coins");
			}
		}

		[Binding]
		public int FitBucks
		{
			get { return fitBucks; }
			set
			{
				if (fitBucks == value)
				{
					return;
				}

				fitBucks = value;
				OnPropertyChanged("FitBucks");
			}
		}
		
		[Binding]
		public bool IsCoinsBank
		{
			get { return isCoinsBank; }
			set
			{
				if (isCoinsBank == value)
				{
					return;
				}

				isCoinsBank = value;
				OnPropertyChanged("IsCoinsBank");
			}
		}
		
		[Binding]
		public ObservableList<BankItemViewModel> Items { get { return items; } }
		
		[UsedImplicitly]
		protected override void Start()
		{
		    base.Start();
		    // Whenever the profile reports any property change, this self-assignment re-raises
		    // PlayerProfile so bindings that go through it refresh.
		    PlayerProfile.PropertyChanged += (s, a) => PlayerProfile = PlayerProfile;
		}

		[Binding]
		public void ShowCoins()
		{
			Show(CurrencyType.Coins);
		}
		
		private void RefreshCurrencies()
		{
		    Coins = Wallet.GetAmountOf(CurrencyType.Coins);
		    FitBucks = Wallet.GetAmountOf(CurrencyType.FitBucks);
		}

		[Binding]
		public void ShowBucks()
		{
			Show(CurrencyType.FitBucks);
		}

		public void Show(CurrencyType currency, int freeAmount = 0)
		{
			// True only for Coins; FitBucks or any other currency gives false.
			IsCoinsBank = (currency == CurrencyType.Coins);

		    // ToList gives a mutable copy, so the free pack can be swapped in without touching the
		    // shop's own items.
		    var currentItems = Shop.DefaultShop.GetItems<BankShopItem>()
		        .Where(item => item.Currency == currency && item.IsCoinsPack).ToList();

		    // Any nonzero amount replaces the first listed pack: packs [A, B, C] with freeAmount
		    // 50 become [free 50, B, C]. With no matching packs, RemoveAt(0) throws
		    // ArgumentOutOfRangeException.
		    if (freeAmount != 0)
		    {
                currentItems.RemoveAt(0);
                var freeItem = BankShopItem.CreateFreeItem(currency, freeAmount);
			    Binder.injector.Inject(freeItem);
                currentItems.Insert(0, freeItem);
            }
		    
			Show(currentItems);
			
			RefreshCurrencies();
		}
		
		/// <summary>
		/// Returns true only for GenericNetworkStatus.OK; any other status is dispatched through
		/// the ReportNetworkStatus signal and false is returned, which BankWindow treats as a
		/// reason to close.
		/// </summary>
		public bool CheckAndReportNetworkState()
		{
		    var status = NetworkStatusChecker.CurrentStatus;
            
		    if (status == GenericNetworkStatus.OK)
		    {
		        return true;
		    }
            
		    ReportNetworkStatus.Dispatch(status);
		    return false;
		}

		/// <summary>
		/// Empties and refills the same Items instance, so the bound list object never changes;
		/// items keep the given order.
		/// </summary>
		private void Show([NotNull] IEnumerable<BankShopItem> items)
		{
			Items.Clear();
			foreach (var item in items)
			{
				// PriceReal falls back to the localized Collect text when the product has no
				// metadata or no localized price. Items without a soft price get a fixed price
				// built from CurrencyExt.Of<Coins>(1) instead of their own Price.
				var viewModel = new BankItemViewModel
				{
					Value = item.Currencies,
					Icon = item.Icon,
					Percent = item.Percent,
					PriceReal = (item.ProductInfo.metaData?.localizedPriceString ?? Loc.Get("Collect")),
					Badge = item.Badge,
					Data = item,
					IsFree = item.IsFree,
					HasSoftPrice = item.HasSoftPrice,
					Price = !item.HasSoftPrice ? new ItemPriceViewModel(new ItemPrice(CurrencyExt.Of<Coins>(1), 0)) : new ItemPriceViewModel(item.Price)
				};
				// Injected before Add, so its injected members are set by the time it enters the
				// bound list.
				Binder.injector.Inject(viewModel);
				Items.Add(viewModel);
			}
		}

        #region Fields

        private ILogicPlayerProfile playerProfile;

        private IWallet wallet;
		
		private ShoppingProvider shop;
		
		private IInjectionBinder binder;
		
		private ReportNetworkStatus reportNetworkStatus;

		private int coins;

		private int fitBucks;

		private bool isCoinsBank;

		private readonly ObservableList<BankItemViewModel> items = new ObservableList<BankItemViewModel>();
		
		#endregion
    }
}
