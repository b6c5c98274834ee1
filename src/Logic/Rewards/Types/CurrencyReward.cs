/*
 * A reward that adds a currency to the injected wallet, with the amount taken from the currency
 * itself.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Player.Wallet;

namespace GalraLio.MyGym.Logic.Rewards.Types
{
	public class CurrencyReward : Reward
	{
		[Inject] public IWallet Wallet { get; set; }

		private readonly ICurrency currency;
		private readonly MoneyInfo moneyInfo;
		private readonly bool isInApp;

		public CurrencyReward(ICurrency currency, MoneyInfo moneyInfo = null, bool isInApp = false) : base(currency.Amount)
		{
			this.currency = currency;
			this.moneyInfo = moneyInfo;
			this.isInApp = isInApp;
		}

		public override RewardType Type => RewardType.Currency;
		public CurrencyType CurrencyType => currency.Type;

		protected override void GiveInternal()
		{
			Wallet.Add(currency);
			// Only coins that were not bought in-app raise the EarnCoins event with the amount.
			if (!isInApp && CurrencyType == CurrencyType.Coins)
			{
				StaticEvent<EarnCoins.Delegate, int>.Send(Amount);
			}
			// The analytics money event is sent only when money info was supplied.
			if (moneyInfo != null)
			{
				Analytics.AddMoneyEvent(CurrencyType.ToString(), Amount, moneyInfo, isInApp);
			}
		}
	}
}
