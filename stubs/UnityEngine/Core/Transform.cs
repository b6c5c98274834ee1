// Stand-in for UnityEngine.Transform and RectTransform: the scene hierarchy (parent, ordered children) and
// local/world position, rotation and scale with real matrix and quaternion math; RectTransform derives its rect
// and local position from anchors, pivot, sizeDelta and the parent's rect.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Transform keeps only local position, rotation and scale, and computes every world value and
    /// matrix by walking up the parent chain on each read. Changes of parent and sibling order go
    /// through Player. RectTransform stores an anchored position instead of a local position and
    /// converts between the two through the anchor point in the parent's rect, so changing a
    /// parent's size or a child's anchors moves the child's localPosition.
    /// </summary>
    public enum Space
    {
        World = 0,
        Self = 1
    }

    /// <summary>
    /// Unlike Unity, there is no hasChanged, Translate or LookAt here.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount { get { return m_Children.Count; } }

        public Vector3 localPosition
        {
            get { return GetLocalPosition(); }
            set { SetLocalPosition(value); }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = value.normalized; }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return m_LocalRotation.eulerAngles; }
            set { localRotation = Quaternion.Euler(value); }
        }

        public Vector3 position
        {
            get { return m_Parent == null ? localPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
            set { localPosition = m_Parent == null ? value : m_Parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 lossyScale { get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); } }
        public Vector3 right { get { return rotation * Vector3.right; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
            set { rotation = Quaternion.LookRotation(value); }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
            }
        }

        public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

        public void SetParent(Transform parent, bool worldPositionStays) { Player.SetParent(this, parent, worldPositionStays); }

        public Vector3 TransformPoint(Vector3 position) { return localToWorldMatrix.MultiplyPoint3x4(position); }
        public Vector3 InverseTransformPoint(Vector3 position) { return worldToLocalMatrix.MultiplyPoint3x4(position); }
        public Vector3 TransformVector(Vector3 vector) { return localToWorldMatrix.MultiplyVector(vector); }
        public Vector3 InverseTransformVector(Vector3 vector) { return worldToLocalMatrix.MultiplyVector(vector); }

        public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo) { Rotate(Quaternion.AngleAxis(angle, axis), relativeTo); }

        private void Rotate(Quaternion q, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }

        // Finds a child (active or not) by name, or by a path "A/B" through the children.
        public Transform Find(string n) { return n == null ? null : FindPath(this, n.Split('/'), 0); }

        private static Transform FindPath(Transform from, string[] parts, int index)
        {
            if (index == parts.Length) return from;
            if (parts[index].Length == 0) return FindPath(from, parts, index + 1);
            foreach (Transform child in from.m_Children)
            {
                Transform found = child.name == parts[index] ? FindPath(child, parts, index + 1) : null;
                if (found != null) return found;
            }
            return null;
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent)) return true;
            }
            return false;
        }

        public int GetSiblingIndex() { return Player.Siblings(this).IndexOf(this); }
        public void SetSiblingIndex(int index) { Player.SetSiblingIndex(this, index); }
        public void SetAsFirstSibling() { Player.SetSiblingIndex(this, 0); }
        public void SetAsLastSibling() { Player.SetSiblingIndex(this, int.MaxValue); }

        // Enumerates a snapshot of the children, so that the loop may reparent or destroy them.
        public IEnumerator GetEnumerator() { return m_Children.ToArray().GetEnumerator(); }

        internal virtual Vector3 GetLocalPosition() { return m_LocalPosition; }
        internal virtual void SetLocalPosition(Vector3 value) { m_LocalPosition = value; }

        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.m_LocalPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }
    }

    /// <summary>
    /// Unlike Unity's RectTransform, anchorMax and pivot have no public accessors, and there are no
    /// offsetMin, offsetMax or SetInsetAndSizeFromParentEdge, so callers can set only anchorMin,
    /// anchoredPosition and sizeDelta.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis
        {
            Horizontal = 0,
            Vertical = 1
        }

        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchoredPosition;
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin { get { return m_AnchorMin; } set { m_AnchorMin = value; } }
        public Vector2 anchoredPosition { get { return m_AnchoredPosition; } set { m_AnchoredPosition = value; } }
        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }

        public Vector3 anchoredPosition3D
        {
            get { return new Vector3(m_AnchoredPosition.x, m_AnchoredPosition.y, m_LocalPosition.z); }
            set
            {
                m_AnchoredPosition = value;
                m_LocalPosition.z = value.z;
            }
        }

        // The rectangle in local space: its size is sizeDelta plus the anchors' share of the parent's size.
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, ParentSize());
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            int i = (int)axis;
            Vector2 delta = m_SizeDelta;
            delta[i] = size - ParentSize()[i] * (m_AnchorMax[i] - m_AnchorMin[i]);
            m_SizeDelta = delta;
        }

        internal override Vector3 GetLocalPosition()
        {
            Vector2 reference = AnchorReference();
            return new Vector3(reference.x + m_AnchoredPosition.x, reference.y + m_AnchoredPosition.y, m_LocalPosition.z);
        }

        internal override void SetLocalPosition(Vector3 value)
        {
            m_AnchoredPosition = (Vector2)value - AnchorReference();
            m_LocalPosition.z = value.z;
        }

        internal override void CopyFrom(Transform other)
        {
            base.CopyFrom(other);
            m_AnchoredPosition = other.m_LocalPosition;
            if (!(other is RectTransform rt)) return;
            m_AnchorMin = rt.m_AnchorMin;
            m_AnchorMax = rt.m_AnchorMax;
            m_AnchoredPosition = rt.m_AnchoredPosition;
            m_SizeDelta = rt.m_SizeDelta;
            m_Pivot = rt.m_Pivot;
        }

        private Vector2 ParentSize() { return m_Parent is RectTransform p ? p.rect.size : Vector2.zero; }

        // The point in the parent's local space from which anchoredPosition is measured.
        private Vector2 AnchorReference()
        {
            if (!(m_Parent is RectTransform p)) return Vector2.zero;
            Rect pr = p.rect;
            return pr.min + Vector2.Scale(pr.size, m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot));
        }
    }
}
