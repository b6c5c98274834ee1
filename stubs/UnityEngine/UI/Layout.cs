// Stand-in for UnityEngine.UI's layout groups (LayoutGroup, GridLayoutGroup): they keep their settings; no layout
// is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();

        public RectOffset padding { get { return m_Padding; } set { m_Padding = value; } }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            FixedColumnCount = 1,
        }

        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        /// <summary>
        /// The default value 0 names no member of this enum; in Unity, 0 is Flexible.
        /// </summary>
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;
    }
}
