/*
 * A presenter base for a logic object of any reference type, providing a confirmation flow for
 * buying sportsmen and a way to return to the presenter's own view afterwards. The single-type
 * overload wraps one sportsman into a cost list and forwards it to the array overload. The array
 * overload fills the bucks confirmation window with the computed cost and installs its shop and
 * confirm callbacks. Opening the shop either shows the agency buy tab, which later calls
 * GoBackToMyView when hidden, or explains the unlock level. GoBackToMyView re-shows the view from
 * GetView through the logic's DelayedInvoke.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Sport;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Base
{
    public class BasePresenter<TLogic> : BasePresenter
        where TLogic : class
    {
	    /// <summary>
	    /// Nothing in this class assigns it, and Subscribe leaves it untouched; the purchase flow
	    /// only runs when it is a LogicComponent.
	    /// </summary>
	    public TLogic logic;

	    /// <summary>
	    /// For example, a given type becomes a one-element list holding that type with count 1.
	    /// </summary>
	    public void EvaluateSportsmenPurchase(SportsmanType type, Action<Cost> onSuccess, Action<Cost> onFail, Action onCancel)
	    {
		    var array = new[]
		    {
			    new SportsmanCostUnit {sportsmanType = type, count = 1}
		    };
		    
		    EvaluateSportsmenPurchase(array, onSuccess, onFail, onCancel);
	    }

	    public virtual void Subscribe(TLogic logic)
        {
			
        }

	    /// <summary>
	    /// The cost is computed once and captured by both callbacks, so the affordability check on
	    /// confirm uses the same value the window displays.
	    /// </summary>
	    public  void EvaluateSportsmenPurchase(SportsmanCostUnit[] list, Action<Cost> onSuccess, Action<Cost> onFail, Action onCancel)
	    {
		    var confirmWithBucks = gui.confirmWithBucks;
		    var componentLogic = logic as LogicComponent;
		    if (componentLogic == null)
		    {
			    Debug.LogError("IMPOSSIBRU logicFacade == null");
			    return;
		    }
		    
		    var cost = LogicSportsmen.GetSportsmanCost(list);
		    var tmp = gui.confirmWithBucks;
		    tmp.OnNeedSportsmen(list, cost.value);
		    tmp.OnOpenShop = () =>
		    {
			    var sportAgency = Binder.GetInstance<LogicSportAgency>();
			    var result = sportAgency.CanUseMyFeature;
			    if (result.CanUse)
			    {
				    gui.sportsmenAgency.ShowBuyTab();
				    // Removing before adding keeps at most one GoBackToMyView listener when the
				    // shop is opened repeatedly.
				    gui.sportsmenAgency.OnHideHandler.RemoveListener(GoBackToMyView);
				    gui.sportsmenAgency.OnHideHandler.AddListener(GoBackToMyView);
			    }
			    else
			    {
				    gui.confirmWnd.OnCustom(Loc.Get("sportAgencyUnlockHeader"), Loc.Get("sportAgencyUnlockLVL", result.Level));
			    }

			    // onCancel runs after either branch, so opening the shop always ends this purchase
			    // attempt.
			    onCancel?.Invoke();
		    };

		    var playerProfile = Binder.GetInstance<IPlayerProfileManager>();
		    // Nothing is spent here; the cost goes to onSuccess when CanSpend accepts it,
		    // otherwise to onFail.
		    tmp.OnConfirm = () =>
		    {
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
        /// Unsubscribes itself first so one hide of the agency window triggers one return.
        /// </summary>
        protected virtual void GoBackToMyView()
		{
			gui.sportsmenAgency.OnHideHandler.RemoveListener(GoBackToMyView);
			var componentLogic = logic as LogicComponent;
			if (componentLogic == null)
			{
				Debug.LogError("IMPOSSIBRU logicFacade == null");
				return;
			}
			var myView = GetView();
			if (myView != null)
			{
				myView.OnHideHandler.RemoveListener(GoBackToMyView);
				componentLogic.DelayedInvoke(() =>
				{
					// The view is shown again only when NoWindow is the current window type.
					if (gui.windows.GetCurrentType().IsNot<View.UI.WindowTypes.NoWindow>())
						return;
					
					myView.Show();
				});
			}
			else
			{
				Debug.LogError($"Can't execute GoBackToMyView(), View() == null, this = {GetType()}");
			}
		}

		/// <summary>
		/// Returns null by default, so GoBackToMyView only logs an error unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual UIBaseView GetView() => null;
	}
}
