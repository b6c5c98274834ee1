using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
    /// <summary>
    /// The marker shown under an equipment while the player moves it; the equipment presenter
    /// keeps one instance and hides it outside edit mode.
    /// </summary>
    [DisallowMultipleComponent]
    public class EquipmentMovementMarker : MonoBehaviour
    {
    }
}
