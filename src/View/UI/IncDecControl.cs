using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// A number of the debug panel with a button to raise it and one to lower it.
    /// </summary>
    public class IncDecControl : MonoBehaviour
    {
        [SerializeField] protected Button incButton;
        [SerializeField] protected Button decButton;
        [SerializeField] protected Text valueText;

        private int value;

        protected void Awake()
        {
            incButton.onClick.AddListener(() => Change(1));
            decButton.onClick.AddListener(() => Change(-1));
        }

        private void Change(int step)
        {
            value += step;
            valueText.text = value.ToString();
        }
    }
}
