/*
 * Declares a source of a world position, with switches for updating and for being enabled.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
    public interface IWorldPositionProvider
    {
        bool allowUpdate { get; set; }
        bool enabled { get; set; }
        Vector3 GetWorldPosition();
    }
}
