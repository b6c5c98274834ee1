/*
 * Controls the single shared tooltip view. Hint requests from the buy-with-resources cost list
 * show the resource's name and description next to the given target, and hide requests close it.
 * Other code can call Show with any title, text and anchor.
 */
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.View.UI;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    [DisallowMultipleComponent, AddComponentMenu("Kingdom/Presentation/Facades/Tooltip Presenter")]
    public class TooltipPresenter : BasePresenter
    {
        #region Properties

        private TooltipView view
        {
            get { return gui.tooltip; }
        }

        #endregion

        protected override void Awake()
        {
            base.Awake();

            // Only the buy-with-resources cost list is wired to this tooltip here.
            SubscribeScrollView(gui.buyWithResources.costView);
        }

        private void SubscribeScrollView(CostViewSubList costView) {
            costView.onShowHintRequest += ShowTooltipForResourceNear;
            costView.onHideTooltipRequest += Hide;
        }

        public void Hide()
        {
            view.Hide();
        }

        public void Show(string title, string desc, RectTransform target)
        {
            // Text is assigned before Show, so the tooltip opens with the new content.
            view.title = title;
            view.description = desc;
            view.Show(target);
        }

        public void ShowTooltipForResourceNear(StorableType resourceType, RectTransform target) {
            view.title = Storable.Name(resourceType);
            view.description = Storable.Description(resourceType);
            view.Show(target);
        }
    }
}
