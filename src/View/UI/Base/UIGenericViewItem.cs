/*
 * Wraps one UI object so a UIGenericView can drive it by alias. Init caches whichever of Image,
 * Text, Button, Toggle, Slider and UIAnimator sit on the same object, and records the root that
 * path is measured from. Each setter then acts on its cached component, or logs an error naming
 * alias and path when that component is absent. Until Init runs, every cached field is null, so
 * the setters only log.
 */
namespace GalraLio.MyGym.View.UI.Base
{
	using System;
	using System.Text;

	using UnityEngine;
	using UnityEngine.UI;
	
	[Serializable]
	[ExecuteInEditMode]
	[DisallowMultipleComponent]
	public class UIGenericViewItem : MonoBehaviour
	{
		// обязательный идентификатор элемента, по которому он будет доступен
		public string alias;

		private Transform rootView;

		#region Components
		private Image img;
		private Text txt;
		private Button btn;
		private Toggle tgl;
		private Slider sld;
		private UIAnimator ani;
		#endregion

		public Sprite sprite { set { SetSprite( value ); } }

		public string itemType
		{
			get
			{
				// тип визуального объекта
				return this.GetItemType();
			}
		}

		public string path 
		{
			get
			{
				// полный путь к объекту
				return GetItemPath( this.rootView, this.transform );
			}
		}

		public string value
		{
			get
			{
				// значение визуального объекта
				return this.GetValue();
			}
		}

		/// <summary>
		/// Components are looked up once. Ones added or removed afterwards are not seen until Init
		/// runs again.
		/// </summary>
		public void Init( Transform rootView )
		{
			this.rootView = rootView;

			this.img = this.GetComponent<Image>();
			this.txt = this.GetComponent<Text>();
			this.btn = this.GetComponent<Button>();
			this.tgl = this.GetComponent<Toggle>();
			this.sld = this.GetComponent<Slider>();
			this.ani = this.GetComponent<UIAnimator>();
		}

		/// <summary>
		/// The checks run in a fixed order, so an object with both a Toggle and an Image reports
		/// "[tgl]".
		/// </summary>
		string GetItemType()
		{
			if( this.tgl != null )
			{
				return "[tgl]";
			}
			if( this.btn != null )
			{
				return "[btn]";
			}
			if( this.txt != null )
			{
				return "[txt]";
			}
			if( this.img != null )
			{
				return "[img]";
			}

			return "[obj]";
		}

		/// <summary>
		/// Walks upward, prepending each name, and stops at rootViewTransform or at the top object
		/// of the hierarchy, whose own name is never included. With Canvas/Shop/Btn and root
		/// Canvas, the result is "Shop/Btn". A null root gives the same result, because Canvas has
		/// no parent.
		/// </summary>
		public static string GetItemPath( Transform rootViewTransform, Transform transform )
		{
			StringBuilder sb = new StringBuilder( 128 );
			while( transform.parent != null && !object.ReferenceEquals(rootViewTransform,transform) )
			{
				if( sb.Length > 0 )
				{
					sb.Insert( 0, "/" );
				}
				sb.Insert( 0, transform.name );
				transform = transform.parent;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Only a Text yields content; every other case returns an empty string.
		/// </summary>
		string GetValue()
		{
			if( this.txt != null )
			{
				return this.txt.text;
			}

			if( this.img != null )
			{
				return string.Empty;
			}

			return string.Empty;
		}

		/// <summary>
		/// RemoveAllListeners clears the listeners added from code, so at most one code callback
		/// stays attached. A null callback just clears them.
		/// </summary>
		public void SetButtonCallback( Action callback )
		{
			if( this.btn != null )
			{
				this.btn.onClick.RemoveAllListeners();
				if( callback != null )
				{
					this.btn.onClick.AddListener( callback.Invoke );
				}
			}
			else
			{
				Debug.LogErrorFormat("No button available: {0}, {1}", alias, path);
			}
		}

		public void ResetButtonCallback()
		{
			if( this.btn != null )
			{
				this.btn.onClick.RemoveAllListeners();
			}
			else
			{
				Debug.LogErrorFormat("No button available: {0}, {1}", alias, path);
			}
		}

		/// <summary>
		/// Replaces rather than adds, as for buttons. The callback receives the toggle's new state.
		/// </summary>
		public void SetToggleCallback( Action<bool> callback )
		{
			if( this.tgl != null )
			{
				this.tgl.onValueChanged.RemoveAllListeners();
				this.tgl.onValueChanged.AddListener(callback.Invoke);
			}
			else
			{
				Debug.LogErrorFormat("No toggle available: {0}, {1}", alias, path);
			}
		}

		public void ResetToggleCallback()
		{
			if( this.tgl != null )
			{
				this.tgl.onValueChanged.RemoveAllListeners();
			}
			else
			{
				Debug.LogErrorFormat("No toggle available: {0}, {1}", alias, path);
			}
		}

		/// <summary>
		/// Setting isOn raises onValueChanged when the value actually changes, so this can fire the
		/// callback set above.
		/// </summary>
		public void SetToggleOn( bool isOn )
		{
			if( this.tgl != null )
			{
				this.tgl.isOn = isOn;
			}
			else
			{
				Debug.LogErrorFormat("No button available: {0}, {1}", alias, path);
			}
		}

		public void SetSliderValue( float value )
		{
			if( this.sld != null )
			{
				this.sld.value = value;
			}
			else
			{
				Debug.LogErrorFormat("No slider available: {0}, {1}", alias, path);
			}
		}

		public void SetSprite( Sprite sprite )
		{
			if( this.img != null )
			{
				this.img.sprite = sprite;
			}
			else
			{
				Debug.LogErrorFormat("No image available: {0}, {1}", alias, path);
			}
		}

		public void SetText( string text )
		{
			if( this.txt != null )
			{
				txt.text = text;
			}
			else
			{
				Debug.LogErrorFormat("No text available: {0}, {1}", alias, path);
			}
		}

		public void ShowAnimated( bool show )
		{
			if( this.ani != null )
			{
				this.ani.Show( show );
			}
			else
			{
				Debug.LogErrorFormat("No animation available: {0}, {1}", alias, path);
			}
		}
	}
}
