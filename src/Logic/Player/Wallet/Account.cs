/*
 * Holds one currency's balance and the running total spent from it. An account is built either
 * from a currency and a starting amount or from a save model, and ToSave writes it back. Add and
 * Spend throw if given a currency of another type. Otherwise they change the balance and dispatch
 * the injected AccountValueChanged signal with the new value, the signed delta and the total
 * spent. Refresh dispatches the same data marked as initialization with no delta, so the signal
 * must be injected before any of these run.
 */
namespace GalraLio.MyGym.Logic.Player.Wallet
{
    using GalraLio.MyGym.Core.Strange.Signals;
    using Currencies;

    public class Account
    {
        [Inject]
        public AccountValueChanged AccountValueChanged { get; set; }

        public CurrencyType Currency { get; private set; }
        public int Amount { get; private set; }
        public int Spent { get; private set; }

        public Account(CurrencyType currency, int amount)
        {
            Currency = currency;
            Amount = amount;
        }

        /// <summary>
        /// Unlike the currency-and-amount constructor, which leaves Spent at zero, this one
        /// restores the saved spent total.
        /// </summary>
        public Account(AccountSaveModel save)
        {
            Currency = save.Type;
            Amount = save.Amount;
            Spent = save.Spent;
        }

        public void Refresh()
        {
            AccountValueChanged.Dispatch(new AccountChangedArgs
            {
                 IsInitialization = true,
                Value = Amount,
                Type = Currency,
                TotalSpent = Spent,
            });
        }

        public AccountSaveModel ToSave()
        {
            var save = new AccountSaveModel();
            save.Type = Currency;
            save.Amount = Amount;
            save.Spent = Spent;
            return save;
        }

        public void Add(ICurrency currency)
        {
            if(currency.Type != Currency)
            {
                throw new System.Exception($"Can not add currency of type {currency.Type} to {Currency} account");
            }

            Amount += currency.Amount;
            AccountValueChanged.Dispatch(new AccountChangedArgs
            {
                Value = Amount,
                Type = Currency,
                Delta = currency.Amount,
                TotalSpent = Spent,
            });
        }
        public void Spend(ICurrency currency)
        {
            if (currency.Type != Currency)
            {
                throw new System.Exception($"Can not spend currency of type {currency.Type} from {Currency} account");
            }

            // Amount has no floor here; Wallet.Spend calls CanSpend first and throws on a
            // shortfall, so spending through it cannot push a balance below zero.
            Amount -= currency.Amount;
            Spent += currency.Amount;
            AccountValueChanged.Dispatch(new AccountChangedArgs
            {
                Value = Amount,
                Type = Currency,
                Delta = -currency.Amount,
                TotalSpent = Spent,
            });
        }
    }
}
