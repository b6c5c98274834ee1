/*
 * Storage readout that shows the total count over capacity and sets a slider from the capacity
 * ratio, refreshing each time the element is shown. It always passes the enable check but is
 * marked suspended in Awake.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Storables;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class FakeStorageHudButton : HudElement
	{
		[EditorAssigned, SerializeField] protected Text count;
		[EditorAssigned, SerializeField] protected Slider slider;
		
		protected override bool CanBeEnabled => true;
		
		[Inject] public IStorage Storage { get; set; }

		protected override void Awake()
		{
			base.Awake();
			IsSuspended = true;
		}

		protected override void OnElementShown(bool value)
		{
			if (value)
			{
				OnStorageUpdated();
			}
		}

		private void OnStorageUpdated()
		{
			count.text = $"{Storage.CountTotal}/{Storage.Capacity}";
			slider.value = Storage.CapacityRatio;
		}
	}
}
