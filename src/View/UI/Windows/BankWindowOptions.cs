/*
 * Options for opening the bank: the currency to list, an optional free pack amount, and whether to
 * skip the network check.
 */
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class BankWindowOptions : IWindowOptions
    {
        public CurrencyType Currency { get; set; }
        public int FreeAmount { get; set; }
        public bool DoNotCheckInternet { get; set; }
    }
}
