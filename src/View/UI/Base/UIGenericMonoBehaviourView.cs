/*
 * Same lazy UIGenericView access as UIGenericMonoBehaviour, for views built on the strange
 * mediation View base.
 */
using GalraLio.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Base
{
    public abstract class UIGenericMonoBehaviourView : strange.extensions.mediation.impl.View
    {
        private UIGenericView _genericView;

        public UIGenericView genericView
        {
            get
            {
                if (_genericView != null)
                {
                    return _genericView;
                }
                _genericView = GetComponent<UIGenericView>();
                if (_genericView != null)
                {
                    // GetComponentInParent called on the parent also checks the parent itself;
                    // with no UIGenericView above, Init receives null.
                    _genericView.Init(_genericView.transform.parent == null ? _genericView.transform : _genericView.transform.parent.GetComponentInParent<UIGenericView>()?.transform);
                }
                return _genericView;
            }
        }
    }
}
