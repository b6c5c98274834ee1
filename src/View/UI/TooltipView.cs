using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// A title and description shown beside a target rect, over whatever window is open (the
    /// window manager does not switch it). With a delay it appears that many seconds later; with a
    /// dynamic magnet it keeps following the target while shown.
    /// </summary>
    public class TooltipView : UIBaseView
    {
        [SerializeField] protected Text titleText;
        [SerializeField] protected Text descriptionText;
        [SerializeField] protected Vector3 offset;

        private RectTransform target;
        private bool followTarget;
        private float showAt;

        public override WindowType Type => new OtherWindowType();

        public string title
        {
            set { titleText.text = value; }
        }

        public string description
        {
            set { descriptionText.text = value; }
        }

        /// <summary>Seconds before the tooltip appears; zero or less shows it at once.</summary>
        public float delay { get; set; }

        public void Show(RectTransform target, bool dynamicMagnet = false)
        {
            this.target = target;
            followTarget = dynamicMagnet;
            showAt = Time.time + Mathf.Max(0f, delay);
            transform.position = target.position + offset;
            transform.localScale = delay > 0f ? Vector3.zero : Vector3.one;
            gameObject.SetActive(true);
        }

        public override void Show(bool show)
        {
            gameObject.SetActive(show);
        }

        protected void Update()
        {
            if (Time.time >= showAt)
                transform.localScale = Vector3.one;

            if (followTarget && target != null)
                transform.position = target.position + offset;
        }
    }
}
