using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// Soft currency; its FitBucks price per coin is the balance's coinsToBucksRate.
    /// </summary>
    public class Coins : Currency<Coins>
    {
        public Coins()
        {
        }

        public Coins(int amount) : base(amount)
        {
        }

        public override CurrencyType Type => CurrencyType.Coins;

        public override float BucksExchangeRate => DataTables.instance.balanceData.Costs.coinsToBucksRate;
    }
}
