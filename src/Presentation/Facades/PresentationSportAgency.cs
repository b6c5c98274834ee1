/*
 * Drives the sportsmen agency window from the sport agency logic. On Start it takes the view from
 * the GUI and wires its show, tab switch, item selection, timer and hide callbacks. It also
 * subscribes to static sportsman events that redraw the window while it is visible. UpdateView
 * picks the content by active tab: tab 0 lists owned sportsmen and sell slots, any other tab lists
 * buy slots. Clicks and timeouts on slot items go back to the logic, followed by a redraw.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using UnityEngine;
using Loc = GalraLio.MyGym.Data.Loc;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.Presentation.Base;
using System;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;

namespace GalraLio.MyGym.Presentation.Facades
{
    [DisallowMultipleComponent]
    [AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sport Agency")]
    public class PresentationSportAgency : BasePresenter<PresentationSportAgency, LogicSportAgency>
    {
        [Inject]
        public LogicTutorial LogicTutorial { get; set; }

        [Inject]
        public LogicSportsmen LogicSportsmen { get; set; }

        /// <summary>
        /// Taken from gui.sportsmenAgency in Start; every update method writes into it.
        /// </summary>
        private SportsmenAgencyView _view;

        protected override void Start()
        {
            base.Start();

            _view = gui.sportsmenAgency;
            // Each redraw path ends in UpdateView, so the content always follows the active tab.
            _view.OnUpdateContentOnShow_Callback = UpdateView;
            
            
            _view.OnItemSelected_Callback = OnSportsmanSelected;
            _view.onTabSwitchedCallback += i => UpdateView();

            _view.updateTimer += UpdateTimer;

            // Hiding the window clears the selection and the logic's sell slots.
            _view.OnHide_Callback += DropSelection;

            // These are static events, so OnDestroy removes both handlers to drop this component
            // from them.
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, Data.Person.SportsmanType>
                .Event += SportsmanTypeChangedEventOnEvent;
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>
                .Event += CharacterBirthEventOnEvent;
        }

        protected override void OnDestroy()
        {
            StaticEvent<SportsmanTypeChangedEvent.Delegate, PersonSportsman, Data.Person.SportsmanType>
                .Event -= SportsmanTypeChangedEventOnEvent;
            StaticEvent<CharacterBirthEvent.Delegate, Person, bool, Data.Room.CharacterDestination>
                .Event -= CharacterBirthEventOnEvent;

            base.OnDestroy();
        }

        public void DropSelection()
        {
            _view.SetSelectedItem(null);
            logic.CleanUpSellSlots();
        }

        private void CharacterBirthEventOnEvent(
            Person person, 
            bool restored, 
            Data.Room.CharacterDestination destination)
        {
            // Restored characters are skipped, so only newly created sportsmen redraw the visible
            // window.
            if (this._view.isVisible && person is PersonSportsman && !restored)
            {
                this.UpdateView();
            }
        }

        private void SportsmanTypeChangedEventOnEvent(
            PersonSportsman personSportsman, 
            Data.Person.SportsmanType sportsmanType)
        {
            if (this._view.isVisible)
            {
                this.UpdateView();
            }
        }

        private void UpdateTimer ()
        {
            // The remaining buy-slot time is shown on each timer tick.
            _view.textTime = PrintHelper.GetTimeString(
                this.logic.timerBuySlots.TimeSpan);

            // At zero or below, the logic gets new buy slots and the window is redrawn.
            if(this.logic.timerBuySlots.SecondsToFinish <= 0)
            {
                logic.RefreshBuySlots();
                UpdateView();
            }
        }

        public void ShowView()
        {
            _view.Show();
        }

        public void UpdateView ()
        {
            // Tab 0 shows owned sportsmen and sell slots; every other tab index clears the
            // selection and shows buy slots.
            if (_view.activeTab == 0)
            {
                UpdateSportsmen();

                UpdateSlotsSell();
            }
            else
            {
                DropSelection();
                UpdateSlotsBuy();
            }
        }

        private void UpdateSportsmen ()
        {
            var sportsmen = LogicSportsmen.GetSportsmenTypes();
            // The view list is resized to the number of types first, so items[i] exists for every
            // type.
            _view.UpdateItemsCount(sportsmen.Count);
            var items = _view.items;

            int i = 0;

            foreach (var type in sportsmen)
            {
                var item = items[i];
                item.idx = i;
                // Types in training get their count wrapped in a rich-text colour tag and a time
                // icon.
                string format = !type.isTraining ? "x{0}" : "<color=#0080B0FF>x{0}</color>";
                item.text = string.Format(format, type.count);

                item.sportType = type.sportsmanType;

                item.showTimeIcon = type.isTraining;

                i++;
            }
        }
        
        private void UpdateSlotsBuy ()
        {
            _view.genericView.IsolateSubView("buy");
            var view = _view.slotsBuy;
            var items = logic.slotsBuy;
            view.UpdateItemsCount(items.Count);
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var viewItem = view.items[i];

                viewItem.icon = item.type; // имя анимации/образа    
                viewItem.text = item.name;
                viewItem.cost = item.cost;
                viewItem.isSold = item.isSold;

                viewItem.idx = i;

                // Counts sportsmen of this type in the Entering, Idle or ExerciseComplete state;
                // the second argument is passed as null.
                viewItem.count = LogicSportsmen.GetSportsmanCount(
                    item.type,
                    null,
                    new [] {
                        Data.Person.PersonState.Entering,
                        Data.Person.PersonState.Idle,
                        Data.Person.PersonState.ExerciseComplete});
                
                viewItem.OnClickCallback = OnBuyClick;
                viewItem.TimeOut_Callback = logic.BuyTimeOut;
            }
        }

        private void UpdateSlotsSell ()
        {
            _view.genericView.IsolateSubView("sell");
            var view = _view.slotsSell;
            var items = logic.slotsSell;
            var av = logic.slotsSellAvailable;

            // Only the first slotsSellAvailable slots are shown, even if slotsSell holds more.
            view.UpdateItemsCount(av);
            var viewItems = view.items;
            
            for (int i = 0; i < av; i++)
            {
                var item = items[i];
                var viewItem = viewItems[i];

                viewItem.unlockCost = this.logic.unlockSlotCost;

                viewItem.idx = i;
                viewItem.state = item.state;
                viewItem.sportType = item.sportsmanType;
                viewItem.price = logic.SportsmanPrice(item.sportsmanType);
                viewItem.timer = item.timer;
                // Sell is offered only on an idle slot, with no timer and not complete; Claim
                // appears once the slot is complete.
                viewItem.btnSellOn = item.timer == null && !item.complete;
                viewItem.btnClaimOn = item.complete;

                viewItem.Sell_Callback = this.logic.Sell_Click;
                viewItem.TimeOut_Callback = this.logic.SellTimeOut;
                viewItem.Claim_Callback = logic.SellClaim_Click;
                viewItem.Unlock_Callback = logic.UnlockSell_Click;
            }
        }

        public void OnSportsmanSelected(UIBaseViewListItem viewItem)
        {
            // The selected item is cast to SportsmenViewItem to read its sport type for the logic.
            var item = viewItem as SportsmenViewItem;

            logic.SendSportsmanToSlot(item.sportType);
            
            UpdateView();
        }

        private void OnBuyClick(UIBaseViewListItem viewItem)
        {
            this.logic.Buy_Click(viewItem.idx);
            this.UpdateView();
        }

        public void CannotAddSportsmanMessage()
        {
            gui.confirmWnd.OnCannotAddSportsmen();
            // Confirming the cannot-add message opens the logic's members-limit expansion.
            gui.confirmWnd.OnConfirm = this.LogicSportsmen.ShowExpandMembersLimit;
        }

        protected override UIBaseView GetView()
        {
            return this._view;
        }
    }
}
