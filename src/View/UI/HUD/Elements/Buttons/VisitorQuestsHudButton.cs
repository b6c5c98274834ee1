/*
 * Opens the visitor quests window and shows quest progress as "current/max", for example 2/5.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Quests.Facade;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Buttons {
    public class VisitorQuestsHudButton : HudWindowOpener {
        [SerializeField]
        [EditorAssigned]
        protected Text count;


        [Inject]
        public LogicQuests LogicQuests { get; set; }

        [Inject]
        public VisitorQuestsUpdated QuestsUpdated { get; set; }

        public override WindowType Type => new VisitorQuests();

        protected override void Start() {
            base.Start();
            QuestsUpdated.AddListener(UpdateView);
        }

        /// <summary>
        /// Only the signal updates the text, so until the first one arrives after Start, the label
        /// keeps whatever it already showed.
        /// </summary>
        private void UpdateView(int current, int max) {
            count.text = $"{current}/{max}";
        }
    }
}
