using System;
using GalraLio.MyGym.Data.JuiceBar;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Juice
{
    /// <summary>
    /// One order slot of the juice bar: the juice, its timer and skip price, the claim and skip
    /// buttons (OnClickCallback and OnSkipCallback with the slot's index), or, for a locked slot,
    /// the unlock button and price.
    /// </summary>
    public class MakeJuiceOrderItemView : UIGenericMonoBehaviour
    {
        [SerializeField] protected Image iconImage;
        [SerializeField] protected Button claimButton;
        [SerializeField] protected Button skipButton;
        [SerializeField] protected Button unlockButton;
        [SerializeField] protected Text unlockPriceText;
        [SerializeField] protected Text timerText;
        [SerializeField] protected Text skipCostText;
        [SerializeField] protected GameObject orderArrow;

        public int idx;

        public Action<int> OnClickCallback;
        public Action<int> OnSkipCallback;
        public Action OnClickUnlockCallback;

        public Image icon => iconImage;
        public Button btn => claimButton;
        public Button btnSkip => skipButton;
        public Button btnUnlock => unlockButton;
        public Text txtUnlockPrice => unlockPriceText;

        public string txtTimer
        {
            set { timerText.text = value; }
        }

        public int txtSkipCost
        {
            set { skipCostText.text = value.ToString(); }
        }

        public bool orderArrowEnable
        {
            set { orderArrow.SetActive(value); }
        }

        protected void Awake()
        {
            claimButton.onClick.AddListener(() => OnClickCallback?.Invoke(idx));
            skipButton.onClick.AddListener(() => OnSkipCallback?.Invoke(idx));
            unlockButton.onClick.AddListener(() => OnClickUnlockCallback?.Invoke());
        }
    }

    /// <summary>
    /// A recipe of the juice bar: the juice's picture, which the player drags onto a free order
    /// slot, and a mark when some quest needs this juice.
    /// </summary>
    public class JuiceRecipeItemView : UIGenericMonoBehaviour
    {
        [SerializeField] protected Image image;
        [SerializeField] protected GameObject attentionMark;

        public GameObject imgObj => image.gameObject;

        public JuiceDragHandler dragHandler => image.GetComponent<JuiceDragHandler>();

        public Sprite icon
        {
            set { image.sprite = value; }
        }

        public bool attention
        {
            set { attentionMark.SetActive(value); }
        }
    }

    /// <summary>
    /// Shown on the recipe being dragged: the juice, how many are stored, how long it takes and
    /// the fruits it needs, each against the stock (read through ResourceCount).
    /// </summary>
    public class JuiceRecipeDetailsView : MonoBehaviour
    {
        [SerializeField] protected Text nameText;
        [SerializeField] protected Text inStorageText;
        [SerializeField] protected Text timeText;
        [SerializeField] protected Image fruit1Icon;
        [SerializeField] protected Text fruit1Text;
        [SerializeField] protected Image fruit2Icon;
        [SerializeField] protected Text fruit2Text;

        public Func<StorableType, int> ResourceCount;

        public JuiceRecipesTableData recipe
        {
            set
            {
                ShowFruit(fruit1Icon, fruit1Text, value.fruit_1, value.count_1);
                ShowFruit(fruit2Icon, fruit2Text, value.fruit_2, value.count_2);
            }
        }

        public int inStorage
        {
            set { inStorageText.text = value.ToString(); }
        }

        public string juiceName
        {
            set { nameText.text = value; }
        }

        public string time
        {
            set { timeText.text = value; }
        }

        public bool turnOn
        {
            set { gameObject.SetActive(value); }
        }

        private void ShowFruit(Image fruitIcon, Text fruitText, StorableType fruit, int count)
        {
            bool used = fruit != null && count > 0;
            fruitIcon.gameObject.SetActive(used);
            fruitText.gameObject.SetActive(used);
            if (!used)
                return;

            fruitIcon.sprite = fruit.GetIcon();
            fruitText.text = $"{ResourceCount(fruit)}/{count}";
        }
    }
}
