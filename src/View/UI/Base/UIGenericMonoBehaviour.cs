/*
 * Gives MonoBehaviours lazy access to a UIGenericView on the same object, initialised on first
 * access against the nearest UIGenericView above it, or against itself when it has no parent.
 */
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Base
{
    public abstract class UIGenericMonoBehaviour : MonoBehaviour
    {
        private UIGenericView _genericView;

        public UIGenericView genericView
        {
            get
            {
                if (_genericView != null)
                    return _genericView;

                _genericView = GetComponent<UIGenericView>();
                if (_genericView != null)
                {
                    _genericView.Init(_genericView.transform.parent == null ? _genericView.transform : _genericView.transform.parent.GetComponentInParent<UIGenericView>()?.transform);
                }
                // Only a found view is cached; when none exists, the lookup repeats on each
                // access.
                return _genericView;
            }
        }
    }
}
