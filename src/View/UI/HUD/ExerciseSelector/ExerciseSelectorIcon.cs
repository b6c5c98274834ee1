/*
 * Exposes one exercise slot of the selector as typed properties over named parts of its generic
 * view. Setters push sprites, text and visibility, and getters look a part up on every access.
 * Most properties are write-only, so the slot's state lives only in the view.
 */
using JetBrains.Annotations;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Data.Estate.Upgrades;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.ExerciseSelector
{    
    [AddComponentMenu("Kingdom/View/UI/HUD/Exercise Selector/Exercise Selector Icon")]
    [DisallowMultipleComponent]
    public class ExerciseSelectorIcon : UIGenericMonoBehaviour
    {
        public Sprite spriteExerciseIcon { set { genericView.SetSprite("ExerciseIcon", value); } }
        public Sprite spriteExerciseLevelIcon { set { genericView.SetSprite("ExerciseLevelIcon", value); } }
        public string txtDuration { set { genericView.SetText("Duration", value); } }
        
        public StatsGrid statsGrid { get { return genericView.GetComponent<StatsGrid>("StatsGrid"); } }
        public StarsIcon stars { get { return genericView.GetComponent<StarsIcon>("Stars"); } }
        
        public UIGenericViewItem itemButton { get { return genericView.GetComponent<UIGenericViewItem>("Button"); } }
        public UIGenericViewItem itemHideButton { get { return genericView.GetComponent<UIGenericViewItem>("HideButton"); } }

        public bool activeHideButton { set { genericView.SetActive("HideButton", value); } }

        /// <summary>
        /// Active mode makes the main button clickable, shows its outlines and hides the hide
        /// button. Inactive mode does the reverse, which lets the panel catch clicks on the hide
        /// button instead.
        /// </summary>
        public bool activeMode { set
        {
            itemButton.GetComponent<Button>().interactable = value;
            activeHideButton = !value;
            var outlines = itemButton.GetComponentsInChildren<Outline>();
            foreach (var outline in outlines)
                outline.enabled = value;
        } }

        private void Awake()
        {
        }

    }
}
