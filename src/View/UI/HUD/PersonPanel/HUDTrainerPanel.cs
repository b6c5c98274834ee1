/*
 * A passive view. A presenter fills it through write-only properties and listens through three
 * Action fields, which Awake wires to the buttons. Swapping the portrait hides the previous one
 * before showing the new one in the holder.
 */
using System;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.UI.Trainers;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.PersonPanel
{
    /// <summary>
    /// The selected trainer's card: name, portrait, level and experience, the clients' slots, and
    /// the buttons to level up, to see the trainer's details and to open the trainers list.
    /// </summary>
    public class HUDTrainerPanel : MonoBehaviour
    {
        [SerializeField] protected Text nameText;
        [SerializeField] protected Transform portraitHolder;
        [SerializeField] protected Image background;
        [SerializeField] protected Text levelText;
        [SerializeField] protected Slider expSlider;
        [SerializeField] protected Text expText;
        [SerializeField] protected Button levelUpButton;
        [SerializeField] protected Button infoButton;
        [SerializeField] protected Button trainersButton;
        /// <summary>
        /// Starts as an empty array, so clients is never null when nothing is assigned in the
        /// inspector.
        /// </summary>
        [SerializeField] protected TrainerClientInfoView[] clientViews = new TrainerClientInfoView[0];
        [SerializeField] protected Animator animator;

        private CharacterPortrait shownPortrait;

        /// <summary>
        /// Null by default; a click does nothing until a presenter assigns these.
        /// </summary>
        public Action OnLevelUpClick;
        public Action OnInfoClick;
        public Action OnOpenTrainersView;

        public TrainerClientInfoView[] clients => clientViews;

        /// <summary>
        /// Read-only here, unlike the visitor card, which only sets its colour.
        /// </summary>
        public Color bgColor => background.color;

        public string personName
        {
            set { nameText.text = value; }
        }

        public CharacterPortrait portrait
        {
            set
            {
                // Setting null hides the current portrait and leaves the holder empty.
                if (shownPortrait != null)
                    shownPortrait.Hide();
                shownPortrait = value;
                if (value != null)
                    value.Show(portraitHolder);
            }
        }

        public string level
        {
            set { levelText.text = value; }
        }

        public float expProgress
        {
            set { expSlider.value = value; }
        }

        public string expTxt
        {
            set { expText.text = value; }
        }

        public bool levelUpOn
        {
            // Activates or deactivates the whole button object, not only its interactivity.
            set { levelUpButton.gameObject.SetActive(value); }
        }

        protected void Awake()
        {
            levelUpButton.onClick.AddListener(() => OnLevelUpClick?.Invoke());
            infoButton.onClick.AddListener(() => OnInfoClick?.Invoke());
            trainersButton.onClick.AddListener(() => OnOpenTrainersView?.Invoke());
        }

        public void playLvlUpAnim()
        {
            // The trigger name must match a parameter of the animator's controller.
            animator.SetTrigger("LevelUp");
        }
    }
}
