/*
 * Rotates an arrow image on a button. The show flag maps true to 0 degrees and false to -180. Each
 * click tweens the arrow to the other angle and flips the flag.
 */
namespace GalraLio.MyGym.View.UI
{
	using UnityEngine;
	using UnityEngine.UI;

	public class ButtonShowHide : MonoBehaviour
	{
		private Image imgArrow;
		private Button _btn;
		private bool _show = true;
		public float tweenTime = 0.2f;

		public bool show 
		{
			get
			{
				return _show;
			}

			set
			{
				// Snaps the rotation without a tween. Before Awake the arrow has not been found
				// yet, so only the flag changes.
				this._show = value;

				if( this.imgArrow != null )
				{
					this.imgArrow.transform.rotation = Quaternion.Euler( 0, 0, this._show ? 0 : -180 );
				}
			}
		}

		public Button btn
		{
			get
			{
				return this._btn;
			}
		}

		void Awake()
		{
			// Transform.Find searches only the direct children, by name.
			this.imgArrow = this.transform.Find( "ImgArrow" ).GetComponent<Image>( );
			this._btn = this.gameObject.GetComponent<Button>();
			this._btn.onClick.AddListener( this.OnClick );
		}

		void OnClick()
		{
			// Tweens first, then flips the flag, because ShowHide reads the flag's old value.
			this.ShowHide();
			this._show = !this._show;
		}

		void ShowHide()
		{
			if( this._show )
			{
				LeanTween.rotate( this.imgArrow.gameObject, new Vector3( 0, 0, -180 ), this.tweenTime );
			}
			else
			{
				LeanTween.rotate( this.imgArrow.gameObject, new Vector3( 0, 0, 0 ), this.tweenTime );
			}
		}
	}
}
