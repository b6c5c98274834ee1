/*
 * Supplies a world position equal to the transform's position plus pointOffset, also in edit mode.
 * The provider interface's enabled flag is mapped onto this Behaviour's own enabled state.
 */
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using strange.extensions.mediation.impl;

[ExecuteInEditMode]
public class TutorialPointer : MonoBehaviour, GalraLio.MyGym.View.UI.OverheadUI.IWorldPositionProvider
{
    public Vector3 pointOffset;
    public bool drawGuidelines = true;

    public Vector3 GetPoint()
    {
        return transform.position + pointOffset;
    }

    public bool allowUpdate { get; set; }

    public Vector3 GetWorldPosition()
    {
        return GetPoint();
    }

    bool IWorldPositionProvider.enabled
    {
        get
        {
            return this.enabled;
        }

        set
        {
            this.enabled = value;
        }
    }
}
