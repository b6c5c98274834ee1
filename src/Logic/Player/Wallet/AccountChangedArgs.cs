/*
 * Carries one account change to signal listeners: currency, new balance, signed delta and total
 * spent. Deconstruct lets a listener unpack just the type and the balance.
 */
namespace GalraLio.MyGym.Logic.Player.Wallet
{
    using Currencies;

    public class AccountChangedArgs
    {
        public bool IsInitialization { get; set; }
        public CurrencyType Type { get; set; }        
        public int Value { get; set; }
        public int Delta { get; set; }
        public int TotalSpent { get; set; }

        public void Deconstruct(out CurrencyType type, out int value)
        {
            type = Type;
            value = Value;
        }
    }
}
