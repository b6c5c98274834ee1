/*
 * Turns a label on when the game is read-only, checked once at start. The label is never turned
 * off here, so its editor-set state covers the other case.
 */
using GalraLio.MyGym.Logic.Core;
using UnityEngine;
using JetBrains.Annotations;
using strange.extensions.mediation.impl;

namespace GalraLio.MyGym.View.UI.HUD.Elements
{
    public class ReadonlyModeHudLabel : strange.extensions.mediation.impl.View {
        [SerializeField, EditorAssigned]
        protected GameObject label;
        
        [Inject]
        public Game Game { get; set; }
        
        protected override void Start() {
            base.Start();

            if (Game.IsReadOnly) {
                label.SetActive(true);
            }
        }
    }
}
