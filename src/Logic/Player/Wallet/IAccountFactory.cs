using GalraLio.MyGym.Logic.Currencies;

namespace GalraLio.MyGym.Logic.Player.Wallet
{
    /// <summary>
    /// Creates wallet accounts, new or from their save.
    /// </summary>
    public interface IAccountFactory
    {
        Account Create(AccountSaveModel saveModel);

        Account Create(CurrencyType currency, int amount);
    }
}
