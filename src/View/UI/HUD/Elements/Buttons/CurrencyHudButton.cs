/*
 * Opens the bank window with options carrying this button's currency. A click logs a bank-open
 * analytics event, invokes the HUD back button, and only then opens the window through the base
 * class.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons
{
	public class CurrencyHudButton : HudWindowOpener
	{ 
		[EditorAssigned, SerializeField] protected CurrencyType currency;

		[Inject]
		public IAnalytics Analytics { get; set; }

		public override WindowType Type => new WindowTypes.Bank();
		public CurrencyType Currency => currency;

		protected override void Start()
		{
			base.Start();
			Options = new BankWindowOptions
			{
				Currency = currency
			};
		}

		protected override void OnClick()
		{
			Analytics.DetailedGameEvent("Bank Open", "From","HUD");
			Hud.btnBack.onClick.Invoke();
			base.OnClick();
		}
	}
}
