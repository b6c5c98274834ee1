namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// Premium currency; everything else converts into it, one to one for itself.
    /// </summary>
    public class FitBucks : Currency<FitBucks>
    {
        public FitBucks()
        {
        }

        public FitBucks(int amount) : base(amount)
        {
        }

        public override CurrencyType Type => CurrencyType.FitBucks;

        public override float BucksExchangeRate => 1f;
    }
}
