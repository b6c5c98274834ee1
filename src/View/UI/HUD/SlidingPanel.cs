using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.Events;

namespace GalraLio.MyGym.View.UI.HUD
{
    /// <summary>
    /// A HUD panel at the bottom of the screen that slides up when shown and down, out of sight,
    /// when hidden; onHide is raised when it starts to hide.
    /// </summary>
    public abstract class SlidingPanel : UIGenericMonoBehaviour
    {
        [SerializeField] protected float slideTime = 0.25f;

        public UnityEvent onHide = new UnityEvent();

        private bool positionKnown;
        private float shownY;

        public bool IsShown { get; private set; }

        protected void Start()
        {
            RememberShownPosition();
        }

        public void Show()
        {
            RememberShownPosition();
            IsShown = true;
            gameObject.SetActive(true);
            LeanTween.cancel(gameObject);
            LeanTween.moveLocalY(gameObject, shownY, slideTime);
        }

        public virtual void Hide()
        {
            RememberShownPosition();
            IsShown = false;
            if (gameObject.activeInHierarchy)
            {
                LeanTween.cancel(gameObject);
                LeanTween.moveLocalY(gameObject, HiddenY, slideTime)
                    .setOnComplete(() => gameObject.SetActive(IsShown));
            }

            onHide.Invoke();
        }

        private float HiddenY
        {
            get { return shownY - ((RectTransform) transform).rect.height; }
        }

        private void RememberShownPosition()
        {
            if (positionKnown)
                return;

            positionKnown = true;
            shownY = transform.localPosition.y;
        }
    }
}
