using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.Windows.News
{
    /// <summary>
    /// A toggle group over its child toggles that reports which one was turned on, by its place
    /// counted from 1 (the news list binds it to the chosen item).
    /// </summary>
    public class ToggleGroupWithEvents : ToggleGroup
    {
        [Serializable]
        public class IndexEvent : UnityEvent<int>
        {
        }

        public IndexEvent onToggleOn = new IndexEvent();

        private Toggle[] toggles;

        protected void Awake()
        {
            toggles = GetComponentsInChildren<Toggle>(true);
            for (int i = 0; i < toggles.Length; i++)
            {
                int index = i + 1;
                toggles[i].group = this;
                toggles[i].onValueChanged.AddListener(on =>
                {
                    if (on)
                        onToggleOn.Invoke(index);
                });
            }
        }

        /// <summary>Turns on the toggle at index (from 1); the others go off.</summary>
        public void ReInitialize(int index)
        {
            toggles[index - 1].isOn = true;
        }
    }
}
