/*
 * Connects the juicer order icon to the juice quest manager. For an open quest it fills the icon's
 * rows with each objective's juice icon, owned/needed count and check mark, and shows the arrow
 * only when every objective is covered. Dropping onto the icon tries to complete the selected
 * quest. A storage change refreshes the overhead UI of every juicer, and BuyShortageOfJuices
 * prepares the pay-the-shortage dialog. The constructor subscribes to a static storage event, so
 * OnDestroy must be called to remove the handler.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.OverheadUI.Components.Juice;
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Presentation.Quests
{
    public class PresentationQuestsJuicer : BasePresentationNested<JuiceQuestManager, PresentationQuests>
    {
        private JuicerOrderIcon orderView;
        private int itemsCount;

        public PresentationQuestsJuicer(JuiceQuestManager logic, PresentationQuests parentFacade) : base(logic, parentFacade)
        {
            // Uses the icon singleton, so it must exist before this presenter is built. The drag
            // and drop callbacks are assigned, not added, so they replace any earlier ones, and
            // the drop handler starts switched off.
            orderView = JuicerOrderIcon.instance;
            orderView.dropHandler.OnDropCallback = OnDrop;
            orderView.dragHandler.OnDragBeginCallback = OnDragBegin;
            orderView.dragHandler.OnDragEndCallback = OnDragEnd;
            orderView.dropHandler.isOn = false;
            StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Event += OnStorageUpdatedEventEvent;
        }

        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }
        
        [Inject]
        public IStorage Storage { get; set; }

        public void OnDestroy()
        {
            StaticEvent<StorageUpdatedEvent.Delegate, int, int, float>.Event -= OnStorageUpdatedEventEvent;
        }

        /// <summary>
        /// Any storage change can alter every juicer's counts, so the overhead UI of each quest's
        /// juicer is redrawn. The event arguments are not used.
        /// </summary>
        private void OnStorageUpdatedEventEvent(int countTotal, int capacity, float capacityRatio)
        {
            foreach (var juiceQuestLogic in logic.Quests)
            {
                parent.characterInteractionProvider.UpdateOverheadUI(juiceQuestLogic.JuicerId);
            }
        }

        /// <summary>
        /// A completed quest hides every row. Otherwise both row arrays get the same objectives,
        /// but only the itemsCopy result sets the arrow. itemsCount keeps the objective count for
        /// OnDragEnd.
        /// </summary>
        public void UpdateOrder(JuiceQuestLogic quest)
        {
            if (quest.Completed)
            {
                foreach (JuicerOrderIconItem item in orderView.items)
                    item.isOn = false;
            }
            else
            {
                itemsCount = quest.Objectives.Count;

                UpdateViewItems(orderView.items, quest.Objectives);
                var isDroppable = UpdateViewItems(orderView.itemsCopy, quest.Objectives);
                orderView.arrowOn = isDroppable;
                orderView.GetComponentInChildren<QuestRewardView>().SetRewards(quest.Reward, false);
            }
        }

        /// <summary>
        /// Row i is shown only when objective i exists. Extra rows are hidden, and objectives past
        /// viewItems.Length are not shown. With zero objectives the result stays true. Example: 4
        /// rows and 2 objectives fill rows 0 and 1, hide rows 2 and 3, and return true only if both
        /// objectives are covered.
        /// </summary>
        private bool UpdateViewItems(JuicerOrderIconItem[] viewItems, List<JuiceQuestObjectiveLogic> items)
        {
            bool canMake = true;
            for (int i = 0; i < viewItems.Length; i++)
            {
                viewItems[i].isOn = i < items.Count;
                if (i < items.Count)
                    canMake &= UpdateViewItem(viewItems[i], items[i]);
            }

            return canMake;
        }

        private bool UpdateViewItem(JuicerOrderIconItem viewItem, JuiceQuestObjectiveLogic item)
        {
            viewItem.sprite = Storable.GetIcon(item.Juice);
            var havingCount = Storage.GetResourcesCount(item.Juice);
            // Example: 3 owned of 5 needed gives "3/5" in the red tag, the check mark off and a
            // false result. 5 of 5 gives green, the check mark on and true.
            var color = havingCount < item.Amount ? "<color=#FF8C8DFF>" : "<color=#B0E727FF>";
            viewItem.amount = $"{color}{havingCount}/{item.Amount}</color>";
            viewItem.checkerOn = havingCount >= item.Amount;
            return havingCount >= item.Amount;
        }

        /// <summary>
        /// The dialog is set up only when the profile reports a shortage for the full order price;
        /// with null nothing happens. Open shop requests the Bank window on FitBucks and logs an
        /// analytics event. Confirm tries to complete the selected quest only after the shortage
        /// purchase succeeds.
        /// </summary>
        public void BuyShortageOfJuices(JuiceQuestLogic quest)
        {
            ItemPrice allPrice = quest.Order.ToItemPrice();
            ItemPrice priceShortage = PlayerProfile.GetPriceShortage(allPrice);
            if (priceShortage != null)
            {
                gui.confirmWithBucks.OnNeedResources(priceShortage, Storage.GetExtraBucksPrice(allPrice, null, true).value, false, true);
                gui.confirmWithBucks.OnOpenShop = () =>
                {
                    parent.WindowWithOptionsRequest.Dispatch(new Bank(),
                        new BankWindowOptions {Currency = Logic.Currencies.CurrencyType.FitBucks});
                    parent.Analytics.DetailedGameEvent("Bank Open", "From",
                        "PresentationQuestsJuicer:BuyShortageOfFruits");
                };
                gui.confirmWithBucks.OnConfirm = () =>
                {
                    if (logic.BuyShortageOfJuices(quest))
                    {
                        logic.TryCompleteSelectedQuest();
                    }
                };
            }
        }

        private void OnDragBegin()
        {
            orderView.OnDragBegin();
        }

        private void OnDragEnd()
        {
            // Uses the objective count from the last UpdateOrder call on an open quest.
            orderView.OnDragEnd(itemsCount);
        }
        
        private void OnDrop()
        {
            logic.TryCompleteSelectedQuest();
        }
    }
}
