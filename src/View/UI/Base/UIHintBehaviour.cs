/*
 * A button that shows the shared tooltip from GUIRoot while it is pressed and hides it on release.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	public class UIHintBehaviour : Button
	{
		public RectTransform customTransform;

		public string 	title	= string.Empty;
		public string 	desc	= string.Empty;
		public float	delay	= -1.0f;

		public TooltipView view => GUIRoot.instance.tooltip;

		public override void OnPointerDown( PointerEventData eventData )
		{
			base.OnPointerDown( eventData );
			// Show writes title, desc and delay into the single shared tooltip before showing it,
			// so the last hint shown wins.
			this.Show( false );
		}

		public override void OnPointerUp( PointerEventData eventData )
		{
			base.OnPointerUp( eventData );
			this.view.Hide();
		}

		public void Show( bool dynamicMagnet = false )
		{
			this.view.title			= this.title;
			this.view.description	= this.desc;
			this.view.delay			= this.delay;
			// Anchors the tooltip to customTransform when it is set, otherwise to this object's
			// own RectTransform.
			this.view.Show( ( this.customTransform != null ) ? this.customTransform : this.transform as RectTransform, dynamicMagnet );
		}
	}
}
