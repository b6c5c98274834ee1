using GalraLio.MyGym.View.UI.HUD.PersonPanel;
using GalraLio.MyGym.View.UI.Juice;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components.Juice
{
    /// <summary>
    /// The order of the selected juicer (one shared instance): the juices it wants with the stock
    /// of each, its reward, a kick button. The player drags the order (a copy of it follows the
    /// pointer) onto the drop target to serve it; the arrow shows when it can be served.
    /// </summary>
    public class JuicerOrderIcon : MonoBehaviour
    {
        public static JuicerOrderIcon instance { get; private set; }

        [SerializeField] protected JuicerOrderIconItem[] orderItems = new JuicerOrderIconItem[0];
        [SerializeField] protected JuicerOrderIconItem[] orderItemsCopy = new JuicerOrderIconItem[0];
        [SerializeField] protected GameObject dragCopy;
        [SerializeField] protected GameObject arrow;
        [SerializeField] protected Button kickButton;
        [SerializeField] protected JuiceDropHandler juiceDropHandler;
        [SerializeField] protected JuiceDragHandler juiceDragHandler;

        public OnKickRequest OnKickRequest;

        public JuicerOrderIconItem[] items => orderItems;

        public JuicerOrderIconItem[] itemsCopy => orderItemsCopy;

        public JuiceDropHandler dropHandler => juiceDropHandler;

        public JuiceDragHandler dragHandler => juiceDragHandler;

        public bool arrowOn
        {
            set { arrow.SetActive(value); }
        }

        protected void Awake()
        {
            instance = this;
            kickButton.onClick.AddListener(() => OnKickRequest?.Invoke());
        }

        protected void OnDestroy()
        {
            if (instance == this)
                instance = null;
        }

        /// <summary>The copy follows the pointer, the drop target opens and the arrow hides.</summary>
        public void OnDragBegin()
        {
            dragCopy.SetActive(true);
            dropHandler.isOn = true;
            arrow.SetActive(false);
        }

        /// <summary>The copy goes away; the order keeps its first itemsCount slots.</summary>
        public void OnDragEnd(int itemsCount)
        {
            dragCopy.SetActive(false);
            dropHandler.isOn = false;
            for (int i = 0; i < orderItems.Length; i++)
                orderItems[i].isOn = i < itemsCount;
        }
    }

    /// <summary>One juice of an order: its picture, the stock against the amount, a check mark.</summary>
    public class JuicerOrderIconItem : MonoBehaviour
    {
        [SerializeField] protected Image image;
        [SerializeField] protected Text amountText;
        [SerializeField] protected GameObject checker;

        public bool isOn
        {
            set { gameObject.SetActive(value); }
        }

        public Sprite sprite
        {
            set { image.sprite = value; }
        }

        public string amount
        {
            set { amountText.text = value; }
        }

        public bool checkerOn
        {
            set { checker.SetActive(value); }
        }
    }
}
