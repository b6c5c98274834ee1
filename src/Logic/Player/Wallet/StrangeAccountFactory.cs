/*
 * Builds accounts either from saved data or from a currency and amount, and passes each new
 * account to the binder's injector so its injected members are set before the caller receives it.
 */
using strange.extensions.injector.api;
using GalraLio.MyGym.Logic.Currencies;

namespace GalraLio.MyGym.Logic.Player.Wallet
{
    public class StrangeAccountFactory : IAccountFactory
    {
        [Inject]
        public IInjectionBinder Binder { get; set; }
        
        public Account Create(AccountSaveModel saveModel)
        {
            var account = new Account(saveModel);
            Binder.injector.Inject(account);
            return account;
        }

        public Account Create(CurrencyType currency, int amount)
        {
            var account = new Account(currency, amount);
            Binder.injector.Inject(account);
            return account;
        }
    }
}
