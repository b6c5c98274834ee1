using System;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
    /// <summary>
    /// Owns one icon made from a prefab on the overhead canvas (under OverheadUIManager).
    /// </summary>
    public abstract class OverheadIconInstanceHolder
    {
        /// <summary>The overhead part of the instance: where it stands and how it is ordered.</summary>
        public OverheadUIIcon icon { get; protected set; }

        /// <summary>
        /// Whether an actor given this icon beside others (without removing them) hides them while
        /// this one shows.
        /// </summary>
        public bool autoHideExisting { get; protected set; } = true;

        /// <summary>
        /// The component that made the instance with Instantiate and keeps it; null for an icon made
        /// with a prefab, which belongs to whoever it is given to.
        /// </summary>
        public MonoBehaviour owner { get; protected set; }

        /// <summary>Destroys the instance; the holder can make a new one afterwards.</summary>
        public abstract void Cleanup();
    }

    /// <summary>
    /// Holder of an instance of a prefab whose main component is T. Made with a prefab, it creates
    /// the instance at once; as an inspector field (a subclass named Holder beside each icon
    /// type), it creates it when Instantiate is called.
    /// </summary>
    [Serializable]
    public class OverheadIconInstanceHolder<T> : OverheadIconInstanceHolder where T : Component
    {
        public T prefab;

        public T instance { get; private set; }

        public OverheadIconInstanceHolder()
        {
        }

        public OverheadIconInstanceHolder(T prefab, bool autoHideExisting = true)
        {
            this.prefab = prefab;
            this.autoHideExisting = autoHideExisting;
            Create(OverheadUIManager.instance.transform, false);
        }

        /// <summary>
        /// Creates the instance on the overhead canvas for the owner, named after it;
        /// instantiateInWorldSpace keeps the prefab's world placement as Unity's Instantiate does.
        /// </summary>
        public void Instantiate(MonoBehaviour owner, bool instantiateInWorldSpace)
        {
            Create(OverheadUIManager.instance.transform, instantiateInWorldSpace);
            instance.name = $"{prefab.name} ({owner.name})";
            this.owner = owner;
        }

        public override void Cleanup()
        {
            if (instance != null)
                UnityEngine.Object.Destroy(instance.gameObject);

            instance = null;
            icon = null;
        }

        private void Create(Transform parent, bool instantiateInWorldSpace)
        {
            Cleanup();
            instance = UnityEngine.Object.Instantiate(prefab, parent, instantiateInWorldSpace);
            icon = instance.GetComponent<OverheadUIIcon>();
        }
    }

    /// <summary>An overhead icon that is a plain object (an arrow, a spinner).</summary>
    [Serializable]
    public class OverheadIconInstanceHolderTransform : OverheadIconInstanceHolder<Transform>
    {
        public OverheadIconInstanceHolderTransform()
        {
        }

        public OverheadIconInstanceHolderTransform(Transform prefab) : base(prefab)
        {
        }
    }
}
