/*
 * Base class for HUD pieces that decide their own visibility. TryShow combines the requested state
 * with rules for HUD mode, game mode, suspension, sliding panels and player level. ForceShow
 * applies the result through a UIAnimator when one is present, or otherwise by toggling the
 * GameObject.
 */
using GalraLio.MyGym.Logic.Core;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
	public abstract class HudElement : strange.extensions.mediation.impl.View
    {
        protected HUD Hud;
        protected GUIRoot Gui;
        UIAnimator animator;

		[SerializeField, JetBrains.Annotations.EditorAssigned, EnumFlags]
		protected Logic.Core.GameMode gameModes;
		[SerializeField, JetBrains.Annotations.EditorAssigned, EnumFlags]
        protected HUDMode hudModes;
        [SerializeField, JetBrains.Annotations.EditorAssigned]
        protected bool hideWhenSlidingPanelActive;
        [SerializeField, JetBrains.Annotations.EditorAssigned]
        protected int minLevel;

        protected HudElement() { }

        bool isSuspended;

        public bool IsSuspended {
            get { return isSuspended; }
            set {
                isSuspended = value;
                // Suspending hides the element at once; clearing suspension does not show it
                // again, and the next TryShow decides.
                if (value) ForceShow(false);
            }
        }

        protected virtual bool CanBeEnabled
        {
            get { return true; }
        }

        void Check()
        {
            // A found HUD marks the lookups as done; if none is found, they repeat on every call.
            if (Hud != null) return;
            Hud = GetComponentInParent<HUD>();
            Gui = GetComponentInParent<GUIRoot>();
            animator = GetComponent<UIAnimator>();
        }

		public void TryShow(bool value)
		{
            Check();

			var isContained = value;
			var gameMode = Gui.Game.IsInMainMode ? Logic.Core.GameMode.MainGame : Logic.Core.GameMode.DemoLevel;

			// The element is shown only if hudModes shares at least one flag bit with the current
			// Hud.Mode.
			isContained &= (hudModes & Hud.Mode) != 0;
			isContained &= (gameModes & gameMode) != 0;
            isContained &= !IsSuspended;
            isContained &= !(hideWhenSlidingPanelActive && Hud.IsSomeBottomSlidingPanelActive);
            isContained &= Gui.PlayerProfile.level >= minLevel;

		    // CanBeEnabled is read only after every other rule has passed.
		    if (isContained)
		        isContained &= CanBeEnabled;

		    ForceShow(isContained);
		}

	    public void ForceShow(bool value)
		{
		    // Uses Unity's object check, so nothing runs once the GameObject is destroyed.
		    if (!gameObject)
                return;

            if (animator == null)
            {
                gameObject.SetActive(value);
            }
            else
            {
                animator.Show(value);
            }
            // Subclasses are notified whether or not an animator is used.
            OnElementShown(value);
		}

		protected virtual void OnElementShown(bool value)
		{ }
    }
}
