/*
 * Keeps at most one Account per currency type, creating an empty one the first time a currency is
 * added or spent, and schedules a same-frame save after each change. Reads return 0 or null for a
 * currency with no account. As a persistent component it rebuilds accounts from a save model and
 * skips None entries. OnLoaded then re-dispatches every balance. A skipped load instead grants 200
 * coins and 10 fit bucks through Add.
 */
namespace GalraLio.MyGym.Logic.Player.Wallet
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Core.Saves.Data.Components;
    using FacadesBase;
    using Newtonsoft.Json;
    using Serialization;
    using Currencies;

    public class Wallet : LogicComponent, IWallet, IPersistent<WalletSaveModel>
    {
        [Inject]
        public IAccountFactory AccountFactory { get; set; }

        /// <summary>
        /// Filled by CreateEmptyAccount and Deserialize; the dictionary keeps at most one account
        /// per type.
        /// </summary>
        private readonly IDictionary<CurrencyType, Account> accounts = new Dictionary<CurrencyType, Account>();

        public Priority LoadPriority => Priority.Simple;

        public int GetAmountOf(CurrencyType type)
        {
            var account = GetAccount(type);
            return account?.Amount ?? 0;
        }

        public Account GetAccount(CurrencyType currency)
        {
            if (accounts.TryGetValue(currency, out var account))
            {
                return account;
            }

            return null;
        }

        public void Add(ICurrency currency)
        {
            // Get-or-create: the first Add of a type makes an account at 0, so the balance then
            // equals the added amount.
            var account = CreateEmptyAccount(currency);
            account.Add(currency);
            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        private Account CreateEmptyAccount(ICurrency currency)
        {
            var account = GetAccount(currency.Type);
            if (account == null)
            {
                account = AccountFactory.Create(currency.Type, 0);
                accounts[currency.Type] = account;
            }

            return account;
        }

        public bool CanSpend(ICurrency currency)
        {
            // A type with no account counts as 0: spending 5 of it returns false, spending 0
            // returns true.
            return GetAmountOf(currency.Type) >= currency.Amount;
        }

        public void Spend(ICurrency currency)
        {
            var account = GetAccount(currency.Type);
            if (account == null)
            {
                // The account is created before the affordability check, so a refused spend of a
                // new type still leaves an empty account in the dictionary.
                account = CreateEmptyAccount(currency);
            }

            if (!CanSpend(currency))
            {
                throw new Exception($"Can not spend {currency} of {currency.Type}!");
            }

            account.Spend(currency);
            ScheduleSave(ScheduledSaveType.SaveOnThisFrame);
        }

        public void OnPreLoad()
        {
        }

        public void OnLoaded(bool success)
        {
            // Runs whatever the success flag is, so listeners get an initialization event for each
            // account present.
            foreach (var account in accounts.Values)
            {
                account.Refresh();
            }
        }

        public void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
        {
        }

        public void OnLoadSkipped()
        {
            Add(new Coins(200));
            Add(new FitBucks(10));
        }

        public void InitDefaultData()
        {
        }

        public WalletSaveModel Serialize()
        {
            var walletSaveModel = new WalletSaveModel();
            walletSaveModel.Accounts = accounts.Values.Select(account => account.ToSave()).ToList();
            return walletSaveModel;
        }

        public bool Deserialize(WalletSaveModel save)
        {
            // The dictionary is not cleared first; a saved type replaces any existing account of
            // that type, and a later duplicate entry replaces an earlier one.
            foreach (var accountSave in save.Accounts.Where(a => a.Type != CurrencyType.None))
            {
                var account = AccountFactory.Create(accountSave);
                accounts[accountSave.Type] = account;
            }

            return true;
        }
    }

    [SaveComponent("Wallet")]
    public class WalletSaveModel : IComponentSave
    {
        [JsonProperty("accounts")]
        public List<AccountSaveModel> Accounts { get; set; }
    }
}
