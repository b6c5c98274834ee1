/*
 * HUD back button that dispatches BackButtonClicked on click and exposes the Button's interactable
 * flag. It is enabled outside main mode, or while the HUD is in editing mode. Outside main mode it
 * replaces its usual icon with the home icon at Start.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class BackHudButton : HudButton
	{
		[SerializeField, EditorAssigned, CanBeNull] protected Image usualImage;
		[SerializeField, EditorAssigned, CanBeNull] protected Image homeImage;
		
		[Inject] public BackButtonClicked BackButtonClicked { get; set; }
		[Inject] public Game Game { get; set; }

		public bool IsInteractable
		{
			get => GetComponent<Button>().IsInteractable();
			set => GetComponent<Button>().interactable = value;
		}

		protected override bool CanBeEnabled => !Game.IsInMainMode || Hud.Mode == HUDMode.Editing;

		protected override void OnClick()
		{
			base.OnClick();

			BackButtonClicked.Dispatch();
		}

		protected override void Start()
		{
			base.Start();

			if (!Game.IsInMainMode)
			{
				homeImage.gameObject.SetActive(true);
				usualImage.gameObject.SetActive(false);
			}
		}
	}
}
