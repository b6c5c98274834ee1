/*
 * An advertisement presenter that implements IAdsInteractionProvider by forwarding rewarded-video
 * checks, shows and requests to LogicAdvertisements. After the base start wiring, it listens for
 * equipment selection and opens the shop on the sport-equipment category for locked sport items.
 * ConfirmAdReward shows the reward window and raises the watch-ad static event.
 */
using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate.Info;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Providers;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Presentation.Facades
{
	public class PresentationAdvertisements : BasePresenter<PresentationAdvertisements, LogicAdvertisements>, IAdsInteractionProvider
	{
		protected override void Start()
		{
			base.Start();

			equipmentInteractionProvider.onEquipmentSelected += OnEquipmentSelected;
		}

		/// <summary>
		/// Unlocked items and items of any other subtype are ignored.
		/// </summary>
		private void OnEquipmentSelected(int id, IEquipmentInfo equipmentInfo)
		{
			if(equipmentInfo.estateType.itemType != Data.Estate.EstateType.Subtype.Sport || !equipmentInfo.isLocked)
				return;
			
			
			WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions
			{
				Category = ShopItemType.SportEquipment
			});
		}

		bool IAdsInteractionProvider.IsRewardedVideoAvailable(string placement)
		{
			return logic.IsRewardedVideoAvailable(placement, false);
		}

		bool IAdsInteractionProvider.ShowRewardedVideo(Action<bool, Cost> callback, string placement)
		{
			var result = logic.ShowRewardedVideo(callback, placement);
			return result;
		}

		bool IAdsInteractionProvider.ShowRewardedVideo(Action<bool> callback, string placement)
		{
			var result = logic.ShowRewardedVideo(callback, placement);
			return result;
		}

		void IAdsInteractionProvider.RequestRewardedVideo()
		{
			logic.RequestRewardedVideo();
		}

		void IAdsInteractionProvider.ConfirmAdReward(Cost reward)
		{
			OnAdsShowFinished(true, reward);
			StaticEvent<Logic.Achievements.WatchAd.Delegate>.Send();
		}

		/// <summary>
		/// Does nothing when the result is false or the reward is null.
		/// </summary>
		private void OnAdsShowFinished(bool result, Cost reward)
		{
			if (result && reward != null)
			{
				gui.confirmWnd.OnAdReward(reward.value);
				// Confirm and cancel both call ConfirmRewardedAd, so closing the window either way
				// still confirms the reward.
				gui.confirmWnd.OnConfirm = () => { logic.ConfirmRewardedAd(reward); };
				gui.confirmWnd.OnCancel = () => { logic.ConfirmRewardedAd(reward); };
			}
		}
		
		protected override UIBaseView GetView() => null;
	}
}
