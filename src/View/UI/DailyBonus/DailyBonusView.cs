/*
 * Window listing daily bonus items, with a setter for the close button's visibility and a getter
 * that looks up the "timer" text component by name on each access.
 */
using System;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.DailyBonus
{
    public class DailyBonusView : UIBaseViewList<DailyBonusViewItem> 
    {
        public bool btnCloseOn
        {
            set { genericView.SetActive("btnClose", value); }
        }

        public ActiveText timer { get { return genericView.GetComponent<ActiveText>("timer"); } }

        protected void Awake()
        {
            // Base setup runs first, then itemsRoot is assigned.
            base.Awake();
            
            itemsRoot = DefaultItemsRoot();
        }

        public override WindowType Type => new WindowTypes.DailyBonus();
    }
}
