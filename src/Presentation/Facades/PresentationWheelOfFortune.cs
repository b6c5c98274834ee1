/*
 * Connects the 2D wheel of fortune window and the 3D scene wheel to the wheel logic. Awake wires
 * the view callbacks and subscribes to ad availability events, which OnDestroy removes. When a
 * spin ends, OnSpinEnded completes a free or normal spin, re-randomizes the prizes, pushes their
 * icons and amounts into the PlayMaker FSM arrays and restarts the FSM. Selecting an item grants
 * the reward and refreshes the window and scene timer. UpdateView sets isPerformingFreeSpin when a
 * free spin is available, and OnSpinEnded clears it.
 */
using GalraLio.MyGym.Core.Advertisements;
using GalraLio.MyGym.Data;
using HutongGames.PlayMaker;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.WheelOfFortune;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.Rewards;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Quests;
using GalraLio.MyGym.View.WheelOfFortune;
using UnityEngine;


namespace GalraLio.MyGym.Presentation.Facades {
  public class PresentationWheelOfFortune : BasePresenter<PresentationWheelOfFortune, LogicWheelOfFortune> {
    [Inject]
    public Logic.Tutorial.LogicTutorial LogicTutorial { get; set; }
    [Inject]
    public IVisualRewarder VisualRewarder { get; set; }

    WheelOfFortuneView view;
    WheelOfFortuneView3d view3d;

    /// <summary>
    /// True between UpdateView choosing a free spin and OnSpinEnded completing it. It decides which
    /// logic call finishes the spin and what OnItemSelected passes to GiveRewardForSpin.
    /// </summary>
    bool isPerformingFreeSpin = false;

    protected override void Awake() {
      base.Awake();
      view = gui.wheelOfFortune;
      view.OnUpdateContentOnShow_Callback = UpdateView;
      view.SetUpArray_Callback = SetUpItemsOnFSM;
      view.OnSpinEnded_Callback = OnSpinEnded;
      view.actionItemSelected = OnItemSelected;
      view.actionWatchAd = WatchAd;

      view3d = FindObjectOfType<WheelOfFortuneView3d>();

      Advertisements.instance.onRewardedVideoAvailable += UpdateOverheadUI;
      Advertisements.instance.UpdateAdverticementEnabled_Callback += UpdateOverheadUI;
    }

    protected override void Start() {
      base.Start();
      UpdateOverheadUI();
    }

    protected override void OnDestroy() {
      Advertisements.instance.onRewardedVideoAvailable -= UpdateOverheadUI;
      Advertisements.instance.UpdateAdverticementEnabled_Callback -= UpdateOverheadUI;
    }

    /// <summary>
    /// Fills only as many slots as both lists share. For example, with 8 view items and 6 logic
    /// items, both FSM arrays receive 6 entries.
    /// </summary>
    void SetUpItemsOnFSM() {
      int count = Mathf.Min(view.items.Count, logic.Items.Count);
      FsmArray prizeIconArray = view.wheel.FSM.FsmVariables.GetFsmArray("PrizeIconArray");
      FsmArray prizeValueArray = view.wheel.FSM.FsmVariables.GetFsmArray("PrizeValueArray");
      Sprite[] itemImages = new Sprite[count];
      string[] itemAmounts = new string[count];

      for (int i = 0; i < count; i++) {
        WheelItem item = logic.Items[i];
        RewardVisualOptions globalIcon = VisualRewarder.PrepareVisualOptionsFor(item.Reward);

        itemImages[i] = globalIcon.Icon;
        itemAmounts[i] = item.Reward.Amount.ToString();
      }

      prizeIconArray.Values = itemImages;
      prizeValueArray.Values = itemAmounts;
    }

    void OnSpinEnded() {
      if (isPerformingFreeSpin) {
        logic.CompleteFreeSpin();
        isPerformingFreeSpin = false;
      } else {
        logic.SpinEnded();
      }
      // Prizes are re-rolled after every spin, and the FSM arrays are refreshed before "Restart"
      // so the restarted wheel shows the new prizes.
      logic.RandomizeItems();
      SetUpItemsOnFSM();
      view.wheel.FSM.SendEvent("Restart");
    }


    public void OnPostLoad() {
      UpdateTimerOnScene();
    }

    public void ShowView() {
      view.Show();
    }


    void OnItemSelected(int idx) {
      logic.GiveRewardForSpin(idx, !isPerformingFreeSpin);
      UpdateView();
      UpdateTimerOnScene();
    }


    #region Update Logic + Timer

    /// <summary>
    /// Scene icons show only when no cooldown timer runs and a rewarded video is available.
    /// </summary>
    void UpdateOverheadUI() {
      view3d.iconsIsOn = logic.Timer == null && HasAds();
    }

    /// <summary>
    /// The free spin branch wins first. It sets the flag, selects Spin mode and returns without
    /// touching description, counter or slider. Otherwise it sets the description, counter and
    /// slider. A running timer selects Timer mode with UpdateTimer as the live update. Without a
    /// timer the live update is cleared and the mode becomes Spin or WatchAd when ads exist, and
    /// Spin or NoAd when they do not.
    /// </summary>
    void UpdateView() {
#region Null Checks
      if (view == null || view.gameObject == null) {
        UnityEngine.Debug.LogError("PresentationWheelOfFortune:UpdateView [view == null || view.gameObject == null]");
        return;
      }
      if (view.items.Count != logic.Items.Count) {
        UnityEngine.Debug.LogError("PresentationWheelOfFortune : view.items.Count != logic.items.Count");
      }
#endregion

      // The flag check means a second refresh during a free spin falls through to the normal path
      // instead of re-entering free spin mode.
      if (logic.HasFreeSpins() && !isPerformingFreeSpin) {
        view.remainingSpins = Loc.Get("idFreeSpin");
        isPerformingFreeSpin = true;
        view.mode = WheelOfFortuneView.Mode.Spin;
        return;
      } else {
        if (logic.Timer != null) {
          view.txtDescription = Loc.Get("idWheelNeedtoWait");
        } else {
          view.txtDescription = (!HasAds() && !logic.CanSpin()) ? Loc.Get("idWheelNoAds") : Loc.Get("idWheelRules");
        }

        view.remainingSpins = Loc.Get("wheelRmnngSpns") + " : " + string.Format("{0}/{1}", logic.SpinsMade, logic.SpinsMax);
        // For example, 3 spins made of 5 gives a slider value of 0.6.
        view.sliderValue = (float)logic.SpinsMade / (float)logic.SpinsMax;
        if (logic.Timer != null) {
          view.mode = WheelOfFortuneView.Mode.Timer;
          view.OnLiveUpdate_Callback = UpdateTimer;
          return;
        }

        view.OnLiveUpdate_Callback = null;
      }

      if (HasAds()) {
        if (logic.CanSpin()) {
          view.mode = WheelOfFortuneView.Mode.Spin;
        } else {
          view.mode = WheelOfFortuneView.Mode.WatchAd;
        }
        return;
      }

      view.mode = logic.CanSpin() ? WheelOfFortuneView.Mode.Spin : WheelOfFortuneView.Mode.NoAd;
    }

    /// <summary>
    /// Once the timer reaches zero, it resets the timer and re-runs UpdateView, which picks a new
    /// mode and clears this live callback if the timer is gone.
    /// </summary>
    void UpdateTimer() {
      if (logic.Timer != null) {
        if (logic.Timer.SecondsToFinish > 0f) {
          view.txtTimer = Loc.Get("wheelSpnsRst") + " " + GalraLio.MyGym.View.PrintHelper.GetTimeString(logic.Timer.TimeSpan);
        } else {
          logic.ResetTimer();
          UpdateView();
        }
      }
    }

    /// <summary>
    /// While a timer runs, the 3D wheel stops blinking and receives the timer once, skipping this
    /// if it is already shown. Otherwise it blinks and any shown timer is hidden.
    /// </summary>
    void UpdateTimerOnScene() {
      if (logic.Timer != null && logic.Timer.SecondsToFinish > 0f) {
        view3d.setBlinking = false;
        if (view3d.timerIsOn) return;

        view3d.SetTimer(logic.Timer);
      } else {
        view3d.setBlinking = true;
        if (view3d.timerIsOn) {
          view3d.HideTimer();
        }
      }
    }

    #endregion

    #region Ads

    bool HasAds() {
      return logic.IsRewardedVideoAvailable();
    }

    void WatchAd() {
      // Views are counted only when the video actually starts. OnAdWatched refreshes the window
      // whatever the result.
      if (logic.ShowRewardedVideo(OnAdWatched)) {
        logic.IncViews();
      }
    }

    void OnAdWatched(bool result) {
      UpdateView();
    }

#endregion
  }
}
