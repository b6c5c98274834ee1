using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.View.UI.Utils
{
    /// <summary>
    /// Stops a scroll list from moving while locked (its ScrollRect takes no input and no inertia).
    /// </summary>
    public class ScrollListLocker : MonoBehaviour
    {
        [SerializeField] protected ScrollRect scrollRect;

        public bool Locked
        {
            set { scrollRect.enabled = !value; }
        }
    }
}
