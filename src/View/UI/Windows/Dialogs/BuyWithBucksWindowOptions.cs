/*
 * Options passed to the buy-with-bucks dialog: the missing currencies, the bucks amount, whether
 * cancel is shown, and the actions run on confirm or cancel.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.View.UI.Windows.General;

namespace GalraLio.MyGym.View.UI.Windows.Dialogs
{
    public class BuyWithBucksWindowOptions : IWindowOptions
    {
        public List<ICurrency> Shortage { get; set; }
        
        public int FitBucksAmount { get; set; }
        
        public bool ShowCancel { get; set; }
        
        public Action OnConfirm { get; set; }
        
        public Action OnCancel { get; set; }
    }
}
