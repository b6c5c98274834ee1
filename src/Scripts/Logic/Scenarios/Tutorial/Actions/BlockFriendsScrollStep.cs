/*
 * Makes the friends HUD button open its window with scrolling locked and shows the button, then
 * finishes at once. OnExit unlocks scrolling and hides the button again.
 */
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using GalraLio.MyGym.View.UI.Windows.Friends;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class BlockFriendsScrollStep : TutorialStep
    {
        public override void OnEnter()
        {
            base.OnEnter();

            Presenter.gui.hud.Get<FriendsHudButton>().Options = new FriendWindowOptions
            {
                LockScroll = true
            };
            Presenter.SetFriendsButtonActive(true);

            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();

            Presenter.gui.hud.Get<FriendsHudButton>().Options = new FriendWindowOptions
            {
                LockScroll = false
            };
            // Exit hides the friends button whatever its visibility was before OnEnter.
            Presenter.SetFriendsButtonActive(false);
        }
    }
}
