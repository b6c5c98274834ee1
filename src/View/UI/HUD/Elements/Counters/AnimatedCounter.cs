using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI.HUD.Elements.Counters
{
    /// <summary>
    /// A number in a Text that counts up or down to each new value it is given.
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class AnimatedCounter : MonoBehaviour
    {
        [SerializeField] protected float duration = 0.5f;

        private int shown;

        public int value
        {
            set
            {
                var text = GetComponent<Text>();
                int target = value;
                LeanTween.cancel(gameObject);
                LeanTween.value(gameObject, current => text.text = ((int) current).ToString(), shown, target, duration)
                    .setOnComplete(() => text.text = target.ToString());
                shown = target;
            }
        }
    }
}
