/*
 * Holds the save conflict view and the confirm window assigned in the editor, so overlay services
 * can find both in the scene.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;

namespace GalraLio.MyGym.View.UI
{
    public class OverlayUi : MonoBehaviour
    {
        [SerializeField, EditorAssigned]
        public SaveConflictView saveConflict;
        
        [SerializeField, EditorAssigned]
        public ModalConfirmWindow modalConfirmWindow;
    }
}
