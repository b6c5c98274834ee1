using UnityEngine;

namespace GalraLio.MyGym.View.Actors.Helpers
{
    /// <summary>
    /// A character's portrait (a rendered picture of the character). Shown in a UI holder, it is
    /// moved under the holder; hidden, it is switched off until shown again somewhere.
    /// </summary>
    public class CharacterPortrait : MonoBehaviour
    {
        public void Show(Transform holder)
        {
            transform.SetParent(holder, false);
            transform.localPosition = Vector3.zero;
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
