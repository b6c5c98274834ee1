/*
 * Implements the ActionIcon members by passing each one straight to a single Button, Image or Text
 * set in the Inspector. onClick returns the button's own UnityEvent, so listeners added through it
 * go onto the button itself.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components
{
    /// <summary>
    /// Overhead button with one action: an icon and a label.
    /// </summary>
    public class SingleActionIcon : ActionIcon
    {
        [SerializeField] protected Button button;
        [SerializeField] protected Image icon;
        [SerializeField] protected Text label;

        public override UnityEvent onClick
        {
            get { return button.onClick; }
        }

        public override bool interactable
        {
            get { return button.interactable; }
            set { button.interactable = value; }
        }

        public override Sprite iconSprite
        {
            set { icon.sprite = value; }
        }

        public override string labelText
        {
            set { label.text = value; }
        }

        [Serializable]
        public class Holder : OverheadIconInstanceHolder<SingleActionIcon>
        {
        }
    }
}
