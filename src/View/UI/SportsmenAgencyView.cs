using System;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The sport agency. Tab 0 sells: the player's sportsmen (the list of this view) and the sell
    /// slots; tab 1 buys: the offered sportsmen and the time until new offers. While it shows,
    /// updateTimer fires once a second.
    /// </summary>
    public class SportsmenAgencyView : UITabControlledList<SportsmenViewItem>
    {
        [SerializeField] protected Text timeText;
        [SerializeField] protected SportAgencyBuySlotsList buySlots;
        [SerializeField] protected SportAgencySellSlotsList sellSlots;

        private float nextTimerUpdate;

        public event Action updateTimer;

        public override WindowType Type => new SportsmenAgency();

        public string textTime
        {
            set { timeText.text = value; }
        }

        public SportAgencyBuySlotsList slotsBuy => buySlots;

        public SportAgencySellSlotsList slotsSell => sellSlots;

        protected new void Awake()
        {
            base.Awake();
            itemsRoot = DefaultItemsRoot();
        }

        protected void Update()
        {
            if (Time.time < nextTimerUpdate)
                return;

            nextTimerUpdate = Time.time + 1f;
            updateTimer?.Invoke();
        }

        public void ShowBuyTab()
        {
            Show();
            SwitchTab(1);
        }

        public void SetSelectedItem(SportsmenViewItem item)
        {
            SetSelectedItem(item, false);
        }
    }
}
