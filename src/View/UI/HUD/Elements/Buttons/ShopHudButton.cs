/*
 * HUD button that opens the shop window and shows a new-items marker whenever the new-items signal
 * reports a count above zero.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class ShopHudButton : HudWindowOpener {

        [Inject]
        public NewItemsCountUpdated NewItemsCountUpdated { get; set; }

        [SerializeField]
        [EditorAssigned]
        protected GameObject newItemsObject;

        public override WindowType Type => new XShop();

        protected override void Start() {
            base.Start();
            NewItemsCountUpdated.AddListener(OnNewItemsUpdated);
        }

        /// <summary>
        /// A count of zero or less hides the marker, and it stays that way until the next signal.
        /// </summary>
        private void OnNewItemsUpdated(int count) {
            newItemsObject.SetActive(count > 0);
        }
    }
}
