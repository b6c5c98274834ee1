using GalraLio.MyGym.View.UI.Components;
using UnityEngine;
using UnityEngine.UI;

namespace MyGym.Host.Scenes
{
    /// <summary>
    /// The event link the editor makes on a settings sign-in toggle: its onValueChanged calls its
    /// SocialNetworkIndicator's OnToggleValueChanged (Instantiate copies no run-time listener).
    /// </summary>
    public sealed class SocialToggleBinding : MonoBehaviour
    {
        private void Awake()
        {
            GetComponentInChildren<Toggle>(true).onValueChanged.AddListener(GetComponent<SocialNetworkIndicator>().OnToggleValueChanged);
        }
    }
}
