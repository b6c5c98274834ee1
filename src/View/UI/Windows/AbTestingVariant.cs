/*
 * Marks a window as one A/B test variant; Key returns "default" for the default variant and the
 * key set in the inspector for any other.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class AbTestingVariant : MonoBehaviour
    {
        [EditorAssigned, SerializeField, Tooltip("This window is default one")]
        private bool isDefault;

        [EditorAssigned, SerializeField, Tooltip("Unique Id of this window")]
        private string key;

        public bool IsDefault => isDefault;

        public string Key => IsDefault ? "default" : key;
    }
}
