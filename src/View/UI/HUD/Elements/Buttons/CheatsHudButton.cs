/*
 * Debug-view toggle that is never enabled by the HUD's own checks. A click flips the debug view,
 * hides this button while the view is open, and shows the button again once the view reports it
 * has hidden.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class CheatsHudButton : HudButton
	{
		[EditorAssigned, SerializeField] protected GameObject noSaveIndicator;

		protected override bool CanBeEnabled => false;

		protected override void OnClick()
		{
			base.OnClick();

			var dbgView = Gui.dbgView;
			dbgView.gameObject.SetActive(!dbgView.gameObject.activeSelf);
			gameObject.SetActive(!dbgView.gameObject.activeSelf);
			Gui.dbgView.onHide += OnHide;
		}
        
		private void OnHide()
		{
			TryShow(true);
			Gui.dbgView.onHide -= OnHide;
		}
	}
}
