using GalraLio.MyGym.Logic.Currencies;

namespace GalraLio.MyGym.Logic.Player.Wallet
{
    /// <summary>
    /// The player's balances, one account per currency.
    /// </summary>
    public interface IWallet
    {
        int GetAmountOf(CurrencyType type);

        bool CanSpend(ICurrency currency);

        void Spend(ICurrency currency);

        void Add(ICurrency currency);
    }
}
