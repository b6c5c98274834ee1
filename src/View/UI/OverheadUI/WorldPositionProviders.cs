using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
    /// <summary>
    /// A point fixed in the world. With inverted set, the icon standing on it is shifted down
    /// rather than up (OverheadUIIcon mirrors its vertical screen shift).
    /// </summary>
    public class FixedWorldPositionProvider : IWorldPositionProvider
    {
        private readonly Vector3 position;

        public FixedWorldPositionProvider(Vector3 position, bool allowUpdate = false, bool inverted = false)
        {
            this.position = position;
            this.allowUpdate = allowUpdate;
            this.inverted = inverted;
            enabled = true;
        }

        public bool allowUpdate { get; set; }
        public bool enabled { get; set; }
        public bool inverted { get; private set; }

        public Vector3 GetWorldPosition()
        {
            return position;
        }
    }

    /// <summary>
    /// The current position of a transform, so the icon follows it as it moves.
    /// </summary>
    public class DynamicWorldPositionProvider : IWorldPositionProvider
    {
        private readonly Transform target;

        public DynamicWorldPositionProvider(Transform target, bool allowUpdate = true)
        {
            this.target = target;
            this.allowUpdate = allowUpdate;
            enabled = true;
        }

        public bool allowUpdate { get; set; }
        public bool enabled { get; set; }

        public Vector3 GetWorldPosition()
        {
            return target.position;
        }
    }
}
