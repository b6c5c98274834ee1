using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Quests
{
    /// <summary>
    /// List of the visitors' quests with the visitor count; while it shows, OnLiveUpdate_Callback
    /// runs every frame so the timers stay current.
    /// </summary>
    public class VisitorQuestsView : UIBaseViewList<VisitorQuestsViewItem>
    {
        [SerializeField] protected Text visitorCount;

        public OnLiveUpdate_Delegate OnLiveUpdate_Callback;

        public override WindowType Type => new VisitorQuests();

        public string txtVisitorCount
        {
            set { visitorCount.text = value; }
        }

        protected override void Awake()
        {
            base.Awake();
            itemsRoot = DefaultItemsRoot();
        }

        protected void Update()
        {
            OnLiveUpdate_Callback?.Invoke();
        }
    }
}
