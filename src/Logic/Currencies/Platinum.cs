using GalraLio.MyGym.Data;

namespace GalraLio.MyGym.Logic.Currencies
{
    /// <summary>
    /// Lane quest currency spent on equipment upgrades. It was a storage resource before save
    /// version 23, and its FitBucks price is still the "Platinum" row of the resource shop table.
    /// </summary>
    public class Platinum : Currency<Platinum>
    {
        public Platinum()
        {
        }

        public override CurrencyType Type => CurrencyType.Platinum;

        public override float BucksExchangeRate => DataTables.instance.resourceShop[nameof(Platinum)].bucks;
    }
}
