/*
 * Base gift message view: Init stores the gift for subclasses to read, and Hide shrinks the object
 * to zero scale after a delay, then destroys it.
 */
using UnityEngine;

namespace GalraLio.MyGym.Addons.Xmas.UI.PopUps
{
    [RequireComponent(typeof(CanvasGroup))]
    public class GiftMessageView : strange.extensions.mediation.impl.View
    {
        protected Logic.Gift Gift;

        public void Hide(float delay)
        {
            LeanTween
                .scale(gameObject, Vector3.zero, 0.2f)
                .setDelay(delay)
                .setEase(LeanTweenType.easeInBack)
                .setOnComplete(() => Destroy(gameObject));
        }

        public void Init(Logic.Gift gift)
        {
            Gift = gift;
        }
    }
}
