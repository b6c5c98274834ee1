/*
 * Popup whose text shows how many gifts are available. The count is read once in Start and is not
 * refreshed while the popup stays open.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Addons.Xmas.Logic;
using GalraLio.MyGym.Data;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.Addons.Xmas.UI.PopUps
{
    public class GiftsAvailablePopUp : strange.extensions.mediation.impl.View
    {
        [SerializeField]
        [EditorAssigned]
        protected Text text;

        [Inject]
        public IXmasLogic XmasLogic { get; set; }

        protected override void Start()
        {
            base.Start();
            text.text = Loc.Get("XmasGiftsAvailable", XmasLogic.GetAvailableGifts().Count);
        }
    }
}
