/*
 * Displays one trainer's details through write-only setters and reports user actions through two
 * delegates. Ending a name edit calls OnNameEditFinishCallback, and the previous and next buttons
 * call ShowTrainer with a new index. That index lives in shownIndex, which only this view's own
 * buttons change, so the owner answers ShowTrainer by filling the setters for that trainer. The
 * portrait setter manages the swap: it hides the portrait shown before and shows the new one under
 * portraitHolder.
 */
using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Trainers
{
    /// <summary>
    /// A trainer's details: the name (editable; OnNameEditFinishCallback runs when editing ends),
    /// portrait, level and experience, clients, best workstation, coins bonus and the next unlock.
    /// The previous and next buttons ask ShowTrainer for the neighbouring trainer by index.
    /// </summary>
    public class TrainerInfoView : UIBaseView
    {
        [SerializeField] protected InputField nameInput;
        [SerializeField] protected Transform portraitHolder;
        [SerializeField] protected Text levelText;
        [SerializeField] protected Slider expSlider;
        [SerializeField] protected Text expText;
        [SerializeField] protected Text maxClientsText;
        [SerializeField] protected Text bestWorkstationText;
        [SerializeField] protected Text coinsBonusText;
        [SerializeField] protected Image nextUnlockImage;
        [SerializeField] protected Text nextUnlockTextField;
        [SerializeField] protected Button previousButton;
        [SerializeField] protected Button nextButton;

        private CharacterPortrait shownPortrait;
        /// <summary>
        /// Starts at 0 and is changed only by ShowNeighbour; nothing outside this class can set it.
        /// </summary>
        private int shownIndex;

        public Action<int> ShowTrainer;
        public Action OnNameEditFinishCallback;

        public override WindowType Type => new TrainersInfoView();

        /// <summary>
        /// Exposes the InputField itself so the owner can read the edited name after
        /// OnNameEditFinishCallback.
        /// </summary>
        public InputField trainerName => nameInput;

        public string nameOfPerson
        {
            set { nameInput.text = value; }
        }

        public int level
        {
            // The localised idLevel text followed by a space and the number.
            set { levelText.text = Loc.Get("idLevel") + " " + value; }
        }

        public float expProgress
        {
            set { expSlider.value = value; }
        }

        public string expTxt
        {
            set { expText.text = value; }
        }

        public int maxClients
        {
            set { maxClientsText.text = value.ToString(); }
        }

        public CharacterPortrait portrait
        {
            set
            {
                // The old portrait is hidden before the field is replaced, so only one portrait
                // shows at a time. Assigning null just hides the current one.
                if (shownPortrait != null)
                    shownPortrait.Hide();
                shownPortrait = value;
                if (value != null)
                    value.Show(portraitHolder);
            }
        }

        public string bestWorkstation
        {
            set { bestWorkstationText.text = value; }
        }

        public int coinsBonus
        {
            // Always prefixed with a plus sign; for example, 15 gives +15%.
            set { coinsBonusText.text = $"+{value}%"; }
        }

        public Sprite nextUnlockSprite
        {
            set { nextUnlockImage.sprite = value; }
        }

        public string nextUnlockText
        {
            set { nextUnlockTextField.text = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            // onEndEdit passes the text, which is ignored here; the owner reads it through
            // trainerName.
            nameInput.onEndEdit.AddListener(_ => OnNameEditFinishCallback?.Invoke());
            previousButton.onClick.AddListener(() => ShowNeighbour(-1));
            nextButton.onClick.AddListener(() => ShowNeighbour(1));
        }

        private void ShowNeighbour(int step)
        {
            // The index is clamped below at 0 but has no upper bound. From 0, previous still calls
            // ShowTrainer(0), and next simply adds 1, so the ShowTrainer handler receives whatever
            // index results.
            shownIndex = Mathf.Max(0, shownIndex + step);
            ShowTrainer?.Invoke(shownIndex);
        }
    }
}
