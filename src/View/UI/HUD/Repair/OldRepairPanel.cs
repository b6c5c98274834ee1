/*
 * Sliding panel that shows a repair cost against the resources available and wires its button to a
 * caller's action. SetData colours the available count, takes the resource icon from the shared
 * storage icon list and, when resources fall short, shows a price from
 * CurrencyExchange.RecourcePriceInFitbucks. Pressing the button hides the panel before running the
 * action. Because Hide clears the button's listeners, each SetData call has to arm the button
 * again.
 */
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.CustomAssets.Lists;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Core.Loop;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Repair
{
	[AddComponentMenu("Kingdom/View/UI/HUD/Repair/Repair Panel")]
	[DisallowMultipleComponent]
	public class OldRepairPanel : SlidingPanel
	{
		Button button;
		Image repairIcon;
		Text repairCostTxt;

		Image fitBucksIcon;
		Text repairBucksCostTxt;

		/// <summary>
		/// Null when GUICollections has no storage icon list assigned, so callers must check it.
		/// </summary>
		StorageIconsList.StorageItemDesc[] storageItems
        {
            get
            {
                if (SingletonResource<GUICollections>.instance.storageIcons != null)
                    return SingletonResource<GUICollections>.instance.storageIcons.items;
            
                return null;
            }
        }
		
		void Awake()
		{
			// SetData null-checks every cached field before using it, so a panel without one of
			// these children still fills in the rest.
			button = transform.GetComponentInChild<Button>("Button");
			repairIcon = transform.GetComponentInChild<Image>("Resource/Icon");
			repairCostTxt = transform.GetComponentInChild<Text>("Resource/Txt");
			fitBucksIcon = transform.GetComponentInChild<Image>("Button/TextLayout/FitBucksIcon");
			repairBucksCostTxt = transform.GetComponentInChild<Text>("Button/TextLayout/RepairBucksCostTxt");
		}

		public void SetData(Cost repairCost, int repairResourcesAvailable, System.Action onClick)
		{
			var isNotEnoughResources = repairResourcesAvailable < repairCost.value;
			if (repairCostTxt != null)
			{
				// Example: 3 available of a cost of 5 renders <color=#CA0000>3</color>/5, and the
				// colour changes to dark grey once the available amount reaches the cost.
				repairCostTxt.text = string.Format("<color={0}>{1}</color>/{2}",
					repairResourcesAvailable >= repairCost.value ? "#333333FF" : "#CA0000",
					repairResourcesAvailable, repairCost.value);
			}

			if (repairIcon != null)
			{
				var costType = (int)repairCost.resourceType;
				var items = storageItems;
				// The enum value indexes the icon array, so this range check stops an unlisted
				// resource from throwing and leaves the previous sprite in place.
				if (items != null && costType >= 0 && costType < items.Length)
				{
					repairIcon.sprite = items[costType].sprite;
				}
			}

			if (button != null)
			{
				// Listeners are cleared first so repeated SetData calls don't stack handlers from
				// earlier costs; a null onClick leaves the button inert.
				button.onClick.RemoveAllListeners();
				if (onClick != null)
				{
					button.onClick.AddListener(() =>
					{
						Hide();
						onClick?.Invoke();
					});
				}
			}

			if (fitBucksIcon != null)
			{
				// The icon and the price text follow the same shortfall flag, so they appear and
				// disappear together.
				fitBucksIcon.gameObject.SetActive(isNotEnoughResources);
			}

			if (repairBucksCostTxt != null)
			{
				repairBucksCostTxt.gameObject.SetActive(isNotEnoughResources);
				if (isNotEnoughResources)
				{
					repairBucksCostTxt.text =
						CurrencyExchange.RecourcePriceInFitbucks(repairCost.resourceType).ToString();
				}
			}
		}

		public override void Hide()
		{
			if (button != null)
			{
				button.onClick.RemoveAllListeners();
			}
			
			base.Hide();
		}
	}
}
