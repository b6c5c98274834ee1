/*
 * Component holding inspector-set values: a right-edge flag and an x offset that defaults to 84.
 */
using UnityEngine;
using JetBrains.Annotations;

namespace GalraLio.Utils
{
    public class IPhoneScaler : MonoBehaviour
    {
        [EditorAssigned]
        [SerializeField]
        protected bool rightEdge;
        [EditorAssigned]
        [SerializeField]
        protected int xOffset = 84;
    }
}
