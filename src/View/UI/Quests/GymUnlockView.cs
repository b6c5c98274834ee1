/*
 * Window that offers to unlock a gym room, either by waiting out a skippable timer or by paying
 * resources. UpdateView stores the unlock callback and the room, then sets the texts, icons and
 * cost list for the chosen mode. In timer mode, Update refreshes the skip price every frame until
 * time runs out. The unlock button runs the callback only one call at a time, restores it only if
 * payment failed, and drives the button's Animator flags.
 */
using System;
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Core.Quest.QuestTypes;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.View.Core;
using GalraLio.MyGym.View.Core.Customization;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using GalraLio.MyGym.View.UI.WindowTypes.Base;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.View.UI.Quests
{
	public class GymUnlockView : UIBaseView
	{
		public CostViewSubList costView { get; private set; }

		/// <summary>
		/// Null while a press is being handled, so clicks made during the await do nothing; it is
		/// also null when no callback was given.
		/// </summary>
		Func<RoomType, Task<bool>> onUnlockPressed;
		/// <summary>
		/// Non-null only in timer mode while time remains; it is the only thing that makes Update
		/// do work.
		/// </summary>
		ISkippable skippable;

		RoomType roomName;

		protected void Awake()
		{
			base.Awake();

			genericView.SetButtonCallback("unlockButton", async () =>
			{
				if (onUnlockPressed != null)
				{
					// Taken out and nulled before awaiting so a second click can't start another
					// payment, then restored below on failure so the player can retry.
					var func = onUnlockPressed;
					onUnlockPressed = null;
					var payResult = await func?.Invoke(roomName);
					if (!payResult)
						onUnlockPressed = func;
				}

				// Runs after every press, even with no callback set: it drops the forced-show
				// state and triggers the delayed showing animation.
				SetForceShowSkipAnimationState(false);
				ActivateDelayedSkipShowing();
			});

			OnShowHandler.AddListener(() =>
			{
				// Each time the window is shown, the unlock button is held in its forced-shown
				// animation state until it is pressed.
				SetForceShowSkipAnimationState(true);
			});
			
			costView = genericView.GetComponent<CostViewSubList>("costViewSubList");
		}

		public override IWindowType Type => new GymUnlock();

		public void UpdateView(GymUnlockViewData viewData, Func<RoomType, Task<bool>> onUnlockPressed)
		{
			this.onUnlockPressed = onUnlockPressed;

			roomName = viewData.RoomName;
			
			switch (viewData.ShowType)
			{
				case GymUnlockViewData.GymUnlockViewDataType.Timer:
					genericView.SetText("titleText", viewData.Title);
					genericView.SetText("descriptionText", viewData.MessageText);

					genericView.SetActive("priceText", true);
					genericView.SetActive("buttonBucksIcon", true);
					genericView.SetActive("unlockText", false);
					genericView.SetActive("buttonCoinIcon", false);
					genericView.SetActive("skipLabel", true);
					
					costView.Mediator.SetView(viewData.Skippable);
					skippable = viewData.Skippable;

					// Called right away so the skip price and labels are correct before the first
					// Update.
					UpdateTimerView();

					break;
				case GymUnlockViewData.GymUnlockViewDataType.Resources:
					// Cleared so Update stops refreshing a timer left from an earlier timer-mode
					// setup.
					skippable = null;
					
					genericView.SetText("titleText", viewData.Title);
					genericView.SetText("descriptionText", viewData.MessageText);
					genericView.SetText("priceText", viewData.PriceText);
					genericView.SetActive("priceText", viewData.PriceTextActive);
					genericView.SetActive("buttonBucksIcon", viewData.ButtonBucksIconActive);
					genericView.SetActive("unlockText", viewData.UnlockTextActive);
					genericView.SetActive("buttonCoinIcon", false);
					genericView.SetActive("skipLabel", false);

					costView.Mediator.SetView(viewData.UnlockCost, viewData.PlayerProfile);

					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		[UsedImplicitly]
		void Update()
		{
			if (skippable == null)
				return;
			
			UpdateTimerView();
			// The view is redrawn once at zero before skippable is dropped, so it keeps that last
			// state.
			if (skippable.TimeLeft <= 0)
				skippable = null;
		}

		void UpdateTimerView()
		{
			var skipPriceView = skippable.SkipCost;

			// Without a positive skip price, the price, bucks icon and skip label are hidden and
			// the unlock text is shown instead.
			if (skipPriceView != null && skipPriceView.value > 0)
			{
				genericView.SetActive("skipLabel", true);
				genericView.SetActive("buttonBucksIcon", true);
				genericView.SetActive("priceText", true);
				genericView.SetActive("unlockText", false);

				genericView.SetText("priceText", PrintHelper.FormatCurrencyAmount(skipPriceView.value));
			}
			else
			{
				genericView.SetActive("skipLabel", false);
				genericView.SetActive("buttonBucksIcon", false);
				genericView.SetActive("priceText", false);
				genericView.SetActive("unlockText", true);
			}
		}

		public void ActivateDelayedSkipShowing()
		{
			var anim = genericView.GetComponent<Animator>("unlockButton");
			// Before the Animator is initialized the parameter change is skipped, not queued, and
			// the same holds in SetForceShowSkipAnimationState.
			if (!anim.isInitialized)
				return;

			anim.SetTrigger("animateShowing");
		}
		
		public void SetForceShowSkipAnimationState(bool isShown)
		{
			var anim = genericView.GetComponent<Animator>("unlockButton");
			if (!anim.isInitialized)
				return;

			anim.SetBool("forceShow", isShown);
		}
	}
}
