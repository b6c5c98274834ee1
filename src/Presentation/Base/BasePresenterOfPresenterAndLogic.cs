/*
 * A presenter base paired with an injected logic facade, where the generic constraints let each
 * side address the other by its concrete type. Start binds events in both directions and then
 * passes the logic this presenter through Prepare. OnDestroy reverses the binding and tells the
 * logic the presenter is gone before the base teardown. The class also offers a sportsman purchase
 * flow and an obsolete coins-for-bucks purchase, both driven through the shared bucks confirmation
 * window. Their shop buttons hook GoBackToMyView onto the agency or shop hide event, so the
 * presenter's view comes back through a delayed call.
 */
using System;
using System.Collections;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Base
{
    public class BasePresenter<TPresenter, TLogic> : BasePresenter, IPresenter<TLogic, TPresenter>
	    where TLogic : ILogic<TLogic, TPresenter>
        where TPresenter : class, IPresenter<TLogic, TPresenter>
    {
	    /// <summary>
	    /// Filled by injection; Subscribe also overwrites it.
	    /// </summary>
	    [Inject]
	    public TLogic logic
	    {
		    get;
		    set;
	    }

	    [Inject]
	    public IRewarder Rewarder
	    {
		    get;
		    set;
	    }

	    public void EvaluateSportsmenPurchase(SportsmanType type, Action<Cost> onSuccess, Action<Cost> onFail, Action onCancel)
	    {
		    var array = new[]
		    {
			    new SportsmanCostUnit {sportsmanType = type, count = 1}
		    };
		    
		    EvaluateSportsmenPurchase(array, onSuccess, onFail, onCancel);
	    }

	    /// <summary>
	    /// Events are bound before Prepare, so the logic already receives this presenter's events
	    /// when it prepares; the as cast yields null if this instance is not a TPresenter.
	    /// </summary>
	    protected override void Start()
	    {
		    base.Start();

		    this.BindEvents( logic );
	        logic.BindEvents( this );

	        logic.Prepare( this as TPresenter );
	    }

        /// <summary>
        /// Replaces the injected logic reference; the event bindings made in Start are not redone
        /// here.
        /// </summary>
        public virtual void Subscribe(TLogic logic)
        {
			this.logic = logic;
        }

        public virtual void Unsubscribe(TLogic logic)
        {
			
        }

	    protected override void OnDestroy()
	    {
		    this.UnbindEvents( logic );
		    logic.UnbindEvents( this );

            logic?.OnPresenterDestroyed(this as TPresenter);

		    base.OnDestroy();
	    }

	    /// <summary>
	    /// Returns before touching the window when the logic is not a LogicComponent; the cost is
	    /// computed once and shared by both callbacks.
	    /// </summary>
	    public void EvaluateSportsmenPurchase(SportsmanCostUnit[] list, Action<Cost> onSuccess, Action<Cost> onFail, Action onCancel)
	    {
		    var componentLogic = logic as LogicComponent;
		    if (componentLogic == null)
		    {
			    Debug.LogError("IMPOSSIBRU logicFacade == null");
			    return;
		    }
            
		    var confirmWithBucks = gui.confirmWithBucks;
		    var cost = LogicSportsmen.GetSportsmanCost(list);
		    confirmWithBucks.OnNeedSportsmen(list, cost.value);
		    
		    confirmWithBucks.OnOpenShop = () =>
		    {
			    var sportAgency = Binder.GetInstance<LogicSportAgency>();
			    var result = sportAgency.CanUseMyFeature;
			    if (result.CanUse)
			    {
				    gui.sportsmenAgency.ShowBuyTab();
				    gui.sportsmenAgency.OnHideHandler.AddListener(GoBackToMyView);
			    }
			    else
			    {
				    gui.confirmWnd.OnCustom(Loc.Get("sportAgencyUnlockHeader"), Loc.Get("sportAgencyUnlockLVL", result.Level));
			    }

			    // Runs after either branch, so opening the shop ends this purchase attempt.
			    onCancel?.Invoke();
		    };
		    
		    var playerProfile = Binder.GetInstance<IPlayerProfileManager>();
		    confirmWithBucks.OnConfirm = () =>
		    {
			    // Only checks affordability; onSuccess receives the cost to act on.
			    if (playerProfile.CanSpend(cost.ToItemPrice()))
			    {
				    onSuccess?.Invoke(cost);
			    }
			    else
			    {
				    onFail?.Invoke(cost);
			    }
		    };
	    }

	    /// <summary>
	    /// Converts the coin cost into a bucks-only price; for example, cost.value passed through
	    /// CoinsToFitBucks becomes the bucks amount shown and then charged.
	    /// </summary>
	    [Obsolete]
	    public void BuyCoinsForBucks(Cost cost, MoneyInfo info, Action onSuccess, Action onCancel = null)
	    {
		    var confirmWithBucks = gui.confirmWithBucks;
		    var componentLogic = logic as LogicComponent;
		    if (componentLogic == null)
		    {
			    Debug.LogError("IMPOSSIBRU logicFacade == null");
			    return;
		    }

		    var bucksPrice = new Cost
		    {
			    type = Cost.CostType.BucksOnly,
			    value = CurrencyExchange.CoinsToFitBucks(cost.value)
		    };
		    confirmWithBucks.OnNeedResources(cost.ToItemPrice(), bucksPrice.value);
		    
		    confirmWithBucks.OnOpenShop = () =>
		    {
			    // Opens the bank on the coins tab, records the analytics event, cancels the
			    // purchase, then waits for the shop to hide to return to this view.
			    WindowWithOptionsRequest.Dispatch(new View.UI.WindowTypes.Bank(), new BankWindowOptions()
			    {
				    Currency = CurrencyType.Coins
			    });
			    Analytics.DetailedGameEvent("Bank Open", "From", "PopUp");
			    onCancel?.Invoke();
			    gui.xshop.OnHideHandler.AddListener(GoBackToMyView);
		    };

		    var playerProfile = Binder.GetInstance<IPlayerProfileManager>();
		    confirmWithBucks.OnConfirm = () =>
		    {
			    // On a successful bucks spend, the requested coins are granted as a currency
			    // reward tagged with the same item type and no explosion or particle position.
			    if (playerProfile.SpendMoney(bucksPrice.ToItemPrice(), info))
			    {
				    var rewarder = Rewarder;
				    rewarder.GiveReward(new RewardOptions
				    {
					    Reward = new CurrencyReward(cost.value.Of<Coins>(), new MoneyInfo(info.itemType, "BuyWithBucks")),
					    Explosion = OptionalPosition.Empty,
					    Particles = OptionalPosition.Empty
				    });
				    // Called without a null check, so callers must pass a non-null onSuccess.
				    onSuccess();
			    }
			    else
			    {
				    onCancel?.Invoke();
			    }
		    };
		    
		    confirmWithBucks.OnCancel = onCancel;
	    }

        /// <summary>
        /// Removes itself from both hide events, since either the agency or the shop may have
        /// registered it.
        /// </summary>
        protected virtual void GoBackToMyView()
		{
			gui.sportsmenAgency.OnHideHandler.RemoveListener(GoBackToMyView);
			gui.xshop.OnHideHandler.RemoveListener(GoBackToMyView);
			var componentLogic = logic as LogicComponent;
			if (componentLogic == null)
			{
				Debug.LogError("IMPOSSIBRU logicFacade == null");
				return;
			}

			var myView = GetView();
			if (myView != null)
			{
				componentLogic.DelayedInvoke(() =>
				{
					// Skips showing the view when the current window type is NoWindow.
					if (gui.windows.GetCurrentType() is View.UI.WindowTypes.NoWindow)
						return;
					
					myView.Show();
				});
			}
			else
			{
				Debug.LogError($"Can't execute GoBackToMyView(), View() == null, this = {GetType()}");
			}
		}

		protected virtual UIBaseView GetView() => null;

		/// <summary>
		/// With the default delay of 0, the action runs on the next frame; a positive delay waits
		/// that many seconds of scaled time first.
		/// </summary>
		public void DelayedInvoke(Action action, float delay = 0f)
		{
            StartCoroutine(DelayedInvokeCoroutine(action, delay));
		}

        /// <summary>
        /// Non-positive delays take the one-frame branch, so the action never runs synchronously
        /// within the call.
        /// </summary>
        private IEnumerator DelayedInvokeCoroutine(Action action, float delay)
		{
			if (delay > 0)
			{
				yield return new WaitForSeconds(delay);
			}
			else
			{
				yield return null;
			}

            action?.Invoke();
		}
	}
}
