/*
 * A purchase window that writes the header, price and button text through its generic view's
 * aliases, and can hide the price part of the buy button.
 */
namespace GalraLio.MyGym.View.UI
{
	using UnityEngine;
	using global::GalraLio.MyGym.View.UI.Base;

	public class BuyWithResourcesView : UIBaseView
	{
		public CostViewSubList costView;

		public Transform btnBuyTransform
		{
			get
			{
				// Logs an error and returns null when the view has no "btnBuy".
				return this.genericView.GetTransform( "btnBuy", false );
			}
		}

		public override WindowType Type
		{
			get
			{
				return new GalraLio.MyGym.View.UI.WindowTypes.BuyWithResources();
			}
		}

		public string header
		{
			set
			{
				this.genericView.SetText("header", value.ToString() );
			}
		}

		public int priceTotal
		{
			set
			{
				this.genericView.SetText("btnBuyPriceText", value.ToString() );
			}
		}

		public bool extraPriceOn
		{
			set
			{
				this.SetExtraPrice(value);
			}
		}

		public string actionButtonPrefixText
		{
			set
			{
				this.genericView.SetText( "actionButtonPrefix", value );
			}
		}
		
		protected void Awake()
		{
			base.Awake();
			// Overwrites any costView set in the inspector with the component found on
			// "costViewSubList".
			this.costView = this.genericView.GetComponent<CostViewSubList>( "costViewSubList" );
		}

		private void SetExtraPrice( bool value )
		{
			this.genericView.SetActive("btnBuyPriceText",value);
			this.genericView.SetActive("btnBuyPriceIcon",value);
		}

		/// <summary>
		/// Hides the three fixed header parts, activates alias and returns it as a sub-view. An
		/// alias that names an item is shown, but yields null with a logged error.
		/// </summary>
		new public UIGenericView IsolateHeader( string alias )
		{
			string[] list = { "expandStorage", "expandGym", "expandSportsmenLimit" };

			foreach( var item in list )
			{
				this.genericView.SetActive(item,false);
			}
			this.genericView.SetActive(alias);
			return this.genericView.GetSubView(alias);
		}
	}
}
