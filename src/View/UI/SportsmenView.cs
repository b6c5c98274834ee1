using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// The sport club members, one row per sportsman type, with the members count.
    /// </summary>
    public class SportsmenView : UIBaseViewList<SportsmenViewItem>
    {
        [SerializeField] protected Text countText;

        public override WindowType Type => new SportsmansList();

        public string sportsmenCount
        {
            set { countText.text = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            itemsRoot = DefaultItemsRoot();
        }
    }

    /// <summary>
    /// One sportsman type: its icon, a count text and a clock while they are training.
    /// </summary>
    public class SportsmenViewItem : UIBaseViewListItem
    {
        [SerializeField] protected Image icon;
        [SerializeField] protected Text countText;
        [SerializeField] protected GameObject timeIcon;

        private SportsmanType type;

        public string text
        {
            set { countText.text = value; }
        }

        public SportsmanType sportType
        {
            get { return type; }
            set
            {
                type = value;
                icon.sprite = SingletonResource<GUICollections>.instance.sportsmenIcons.GetSportsmanIcon(value);
            }
        }

        /// <summary>Shows the clock; a row with it stands for sportsmen in training.</summary>
        public bool showTimeIcon
        {
            set
            {
                isTraining = value;
                timeIcon.SetActive(value);
            }
        }

        public bool isTraining { get; private set; }
    }
}
