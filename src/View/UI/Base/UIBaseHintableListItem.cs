using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.UI.Base
{
    /// <summary>
    /// A list item that asks for a hint while pressed: startHint on press, endHint on release.
    /// </summary>
    public class UIBaseHintableListItem : UIBaseViewListItem, IPointerDownHandler, IPointerUpHandler
    {
        [Serializable]
        public class HintEvent : UnityEvent<UIBaseHintableListItem>
        {
        }

        public HintEvent startHint = new HintEvent();
        public HintEvent endHint = new HintEvent();

        public void OnPointerDown(PointerEventData eventData)
        {
            startHint.Invoke(this);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            endHint.Invoke(this);
        }

        public void ClearHintCallbacks()
        {
            startHint.RemoveAllListeners();
            endHint.RemoveAllListeners();
        }
    }
}
