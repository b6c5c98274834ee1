using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.OverheadUI.Components
{
    /// <summary>
    /// Overhead icon over equipment that a friend has repaired, with the friend's avatar.
    /// </summary>
    public class FixedEquipIcon : MonoBehaviour
    {
        [SerializeField] protected Button button;
        [SerializeField] protected Image avatar;

        public UnityEvent OnClick
        {
            get { return button.onClick; }
        }

        public Sprite Avatar
        {
            set { avatar.sprite = value; }
        }
    }
}
