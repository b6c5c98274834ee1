/*
 * Forces the shop window opener to open on the chosen category, optionally with scrolling locked,
 * and finishes at once. OnExit resets the opener's options to null.
 */
using GalraLio.MyGym.View.UI.Windows;
using GalraLio.MyGym.View.UI.WindowTypes;

namespace GalraLio.MyGym.Scripts.Logic.Scenarios.Tutorial.Actions
{
    public class ForceShopCategoryToOpenStep : TutorialStep
    {
        public ShopItemType Category;
        public bool LockScroll;

        public override void OnEnter()
        {
            base.OnEnter();
            Presenter.gui.hud.GetWindowOpener(new XShop()).Options = new ShopWindowOptions()
            {
                Category = Category,
                ScrollLocked = LockScroll
            };
            Finish();
        }

        public override void OnExit()
        {
            base.OnExit();
            Presenter.gui.hud.GetWindowOpener(new XShop()).Options = null;
        }
    }
}
