/*
 * Hands out the click events of its confirm, cancel, rotate and sell buttons for callers to
 * subscribe to, and takes write-only switches that set which controls show and whether confirm can
 * be pressed.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components
{
    /// <summary>
    /// Buttons over equipment being placed or edited: confirm, cancel, rotate and sell, and arrows
    /// when it can be moved. The confirm button works only while the placement is valid.
    /// </summary>
    public class EquipmentPlacementIcon : MonoBehaviour
    {
        [SerializeField] protected Button confirmButton;
        [SerializeField] protected Button cancelButton;
        [SerializeField] protected Button rotateButton;
        [SerializeField] protected Button sellButton;
        [SerializeField] protected GameObject moveArrows;

        /// <summary>
        /// Returns the button's own event, so listeners added here run on every click of that
        /// button.
        /// </summary>
        public UnityEvent onConfirmClick
        {
            get { return confirmButton.onClick; }
        }

        public UnityEvent onCancelClick
        {
            get { return cancelButton.onClick; }
        }

        public UnityEvent onRotateClick
        {
            get { return rotateButton.onClick; }
        }

        public UnityEvent onSellClick
        {
            get { return sellButton.onClick; }
        }

        /// <summary>
        /// False leaves the confirm button on screen but unclickable, while the other switches hide
        /// their objects entirely.
        /// </summary>
        public bool confirmActive
        {
            set { confirmButton.interactable = value; }
        }

        public bool rotateVisible
        {
            set { rotateButton.gameObject.SetActive(value); }
        }

        public bool sellVisible
        {
            set { sellButton.gameObject.SetActive(value); }
        }

        /// <summary>
        /// The arrows are one object with no event here; this only shows or hides them.
        /// </summary>
        public bool moveArrowsVisible
        {
            set { moveArrows.SetActive(value); }
        }

        [Serializable]
        public class Holder : OverheadIconInstanceHolder<EquipmentPlacementIcon>
        {
        }
    }
}
