/*
 * Passes each click of its button to whatever onClick holds at that moment.
 */
using System;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD
{
    /// <summary>
    /// An overhead button whose action is set from code.
    /// </summary>
    public class GenericOverheadIcon : MonoBehaviour
    {
        [SerializeField] protected Button button;

        public Action onClick;

        protected void Awake()
        {
            // onClick is read on each click, so assigning it after Awake works; while it is null,
            // clicks do nothing.
            button.onClick.AddListener(() => onClick?.Invoke());
        }

        [Serializable]
        public class Holder : OverheadIconInstanceHolder<GenericOverheadIcon>
        {
        }
    }
}
