using UnityToolbag;
using UnityEngine;

namespace GalraLio.MyGym.View.Actions
{
    /// <summary>
    /// Set the sorting order on a renderer in the editor based on the gameObject's instance id.
    /// </summary>
    [AddComponentMenu("Kingdom/View/Auto Sorting Layer Ordering")]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class AutoSortingLayerOrdering : MonoBehaviour
    {
        /// <summary>
        /// SortingLayer attribute from UnityToolbag stores the layer ID, not its order.
        /// </summary>
        [SortingLayer]
        public int sortinglLayer;

        public Renderer[] orderedRenderers;

        private void OnEnable()
        {
            SetOrdering();
        }

        void LateUpdate()
        {
            SetOrdering();
        }

        private void SetOrdering()
        {
            if ( orderedRenderers != null && orderedRenderers.Length > 0)
            {
                // Abs keeps the order positive, since instance IDs can be negative.
                int instanceId = Mathf.Abs(gameObject.GetInstanceID());
                // Number of whole blocks that fit in the non-negative sorting order range.
                int blockCount = Mathf.Max(1, (short.MaxValue + 1) / orderedRenderers.Length);
                int block = instanceId % blockCount;
                for ( int i = 0; i < orderedRenderers.Length; i++ )
                {
                    Renderer renderer = orderedRenderers[i];
                    renderer.sortingLayerID = sortinglLayer;
                    // Each object gets a block of Length slots. Example: id 5 with 3 renderers
                    // gives orders 15, 16, 17, so objects' renderers do not interleave. Large ids
                    // wrap around so orders stay within the sorting order range.
                    renderer.sortingOrder = block * orderedRenderers.Length + i;
                }
            }
        }
    }
}
