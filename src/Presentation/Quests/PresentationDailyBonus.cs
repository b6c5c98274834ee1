/*
 * Fills the daily bonus window from DailyBonusLogic as a part nested under the quests
 * presentation. The constructor wires the show callback, the user-close callback and a countdown
 * text from NextDayDetector. UpdateView rebuilds one item per reward day, and clicking an item
 * unlocks that index in the logic and rebuilds the view.
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Quests.DailyBonus;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.DailyBonus;
using GalraLio.MyGym.View.UI.HUD;
using GalraLio.MyGym.View.Data;

namespace GalraLio.MyGym.Presentation.Quests
{
    public class PresentationDailyBonus : BasePresentationNested<DailyBonusLogic, PresentationQuests>
    {
        [Inject]
        public NextDayDetector NextDayDetector { get; set; }

        // ------------------------------------------------------------------------------
        // PRIVATE

        private DailyBonusView view;

        // ------------------------------------------------------------------------------

        public PresentationDailyBonus(DailyBonusLogic logic, PresentationQuests parentFacade) : base(logic, parentFacade)
        {
            view = gui.dailyBonus;
            view.OnUpdateContentOnShow_Callback = UpdateView;
            view.OnClosedByUserClick_Callback = logic.OnCloseByUserClick;
            // The timer shows empty text while no NextDayDetector is injected.
            view.timer.textGetter = () => NextDayDetector?.TimeToNextDay().GetTimeString() ?? string.Empty;
        }

        // ------------------------------------------------------------------------------
        // METHODS

        public void UpdateView()
        {
            // Below the required level the window is not filled; the error is logged and a HUD
            // update is requested.
            if (!logic.IsAvailableByLevel())
            {
                Debug.LogError("PresentationDailyBonus : not available for this level");
                gui.hud.RequestUpdateHUD();
                return;
            }

            // The close button is shown only after the user has accepted the bonus.
            view.btnCloseOn = logic.accepedByUser;
            view.UpdateItemsCount(logic.items.Length);
            for (var i = 0; i < logic.items.Length; i++)
            {
                var item = logic.items[i];
                var viewItem = view.items[i];
                viewItem.idx = i;
                viewItem.sprite = item.data.reward.GetSprite();
                viewItem.count = item.data.reward.value;
                viewItem.claimed = item.data.claimed;
                // Flags are derived from the index and the claimed state. With currentDay 2,
                // unclaimed item 2 is current, unclaimed items 3 and up are grayed, and unclaimed
                // items 6 and 13 (days 7 and 14) are super bonuses.
                viewItem.current = i == logic.currentDay && !item.data.claimed;
                viewItem.superBonus = (i+1) % 7 == 0 && !item.data.claimed;
                viewItem.dayNumber = i + 1;
                viewItem.gray = i > logic.currentDay && !item.data.claimed;
                viewItem.OnClickCallback = new UIBaseViewListItem.OnUIBaseViewListItemClickDelegate(this.OnItemClick);
            }
        }

        public void UpdateHUD()
        {
            gui.hud.RequestUpdateHUD();
        }

        public void OnItemClick(UIBaseViewListItem viewItem)
        {
            // The click unlocks the item's index in the logic, then the whole view is rebuilt to
            // show the new state.
            logic.Unlock(viewItem.idx);
            UpdateView();
        }
    }
}
