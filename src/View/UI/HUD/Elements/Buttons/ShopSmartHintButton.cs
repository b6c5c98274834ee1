/*
 * Smart hint that suggests equipment the player lacks. When a visitor is selected, it scans that
 * visitor's quest objectives; for the first exercise whose equipment count is zero, it stores that
 * equipment and shows the hint. Selecting a non-visitor, deselecting, having no objectives, or any
 * window opening hides the hint. A click opens the shop on the equipment category filtered to the
 * stored equipment.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class ShopSmartHintButton : SmartHintButton
	{
		[EditorAssigned, SerializeField] private Image icon;
		
		[Inject] public IEquipmentManager EquipmentManager { get; set; }
		[Inject] public IResourcesProvider ResourcesProvider { get; set; }
		[Inject] public ShoppingProvider ShoppingProvider { get; set; }
		[Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
		[Inject] public WindowOpened  WindowOpened { get; set; }

		/// <summary>
		/// Stored by OnPersonSelected just before TryShow; Init reads its locNameId to load the
		/// icon, and OnClick passes it to the shop filter.
		/// </summary>
		private EstateType estate;

		[UsedImplicitly]
		public override void OnClick()
		{
			WindowWithOptionsRequest.Dispatch(new XShop(), new ShopWindowOptions {
				Category = ShopItemType.Equipment,
				ShowEstateType = estate
			});
		}

		protected override void Subscribe()
		{
			StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event += OnPersonSelected;
			
			WindowOpened?.AddListener(OnWindowOpened);
		}

		private void OnWindowOpened(WindowType windowTypes)
		{
			TryHide();
		}

		protected override void Init()
		{
			icon.sprite = ResourcesProvider.GetEquipmentIcon(estate.locNameId);
		}

		protected override void Unsubscribe()
		{
			StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event -= OnPersonSelected;
			WindowOpened?.RemoveListener(OnWindowOpened);
		}

		private void OnPersonSelected(Person person, bool selected, bool focus)
		{
			if (!(person is PersonVisitor visitor) || !selected)
			{
				TryHide();
				return;
			}

			var objectives = visitor.visitorQuest?.Objectives;

			if (objectives == null)
			{
				TryHide();
				return;
			}

			// Objectives with no exercise or equipment are skipped. If every listed equipment is
			// already owned, the hint is neither shown nor hidden, so it keeps its current state.
			foreach (var objective in objectives)
			{
				var eqType = objective?.Exercise?.equipment;

				if (eqType == null)
				{
					continue;
				}

				if (EquipmentManager.GetEquipmentsCount(eqType.id) == 0)
				{
					estate = eqType;
					TryShow();
					
					return;
				}
			}
		}
	}
}
