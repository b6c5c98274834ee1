/*
 * Window opener whose window type is picked in the inspector by type name, with flags that control
 * hiding while the HUD is in window mode.
 */
using JetBrains.Annotations;
using GalraLio.Shared.Utils;
using GalraLio.Shared.Utils.TypeProperty;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class SimpleHudWindowOpener : HudWindowOpener  {
        [SerializeField]
        [TypeSelect(typeof(WindowType))]
        private string windowType;

        [SerializeField]
        [EditorAssigned]
        protected bool hiddenOnWindowShow;

        [SerializeField]
        [EditorAssigned]
        protected bool visibleInModalMode;

        public override WindowType Type => TypeHelper.CreateInstanceOf<WindowType>(windowType, false);
        
        /// <summary>
        /// Hidden only when the HUD is in window mode, hiddenOnWindowShow is set and
        /// visibleInModalMode is not; any other combination keeps the button enabled.
        /// </summary>
        protected override bool CanBeEnabled =>
            visibleInModalMode || !Hud.wndMode || !hiddenOnWindowShow;
    }
}
