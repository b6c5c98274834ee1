/*
 * Toggles a UI Image, or else the child renderers and colliders, depending on which side of a set
 * of planes the main camera is on. The planes are built from angles around the object's local up
 * axis. Init builds one plane per angle through the object's position and caches the transform.
 * Update rebuilds the planes when the object moves: always in the editor, and in play mode only if
 * recalculatePlanesOnTransformChanges is set. In play mode Update then recomputes visibility when
 * the camera moves and calls SetState only when the result changes.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.Actions {
    /// <summary>
    /// Utility to automatically hide the attached object when it leaves camera view
    /// </summary>
    [AddComponentMenu("Kingdom/View/Actions/Auto Hider")]
    [DisallowMultipleComponent]
    [ExecuteInEditMode]
    public class AutoHider : MonoBehaviour
    {
        public bool recalculatePlanesOnTransformChanges;

        /// <summary>
        /// Angles in degrees, each turning the local back direction around the local up axis to
        /// give one plane normal; a null or empty array makes Init fail.
        /// </summary>
        public float[] directions;

        /// <summary>
        /// If true, swap hide/show behavior.
        /// </summary>
        public bool invert;

        public Image deactivateObject;

        private Plane[] planes;

        private Renderer[] renderers;

        private Collider[] colliders;

        /// <summary>
        /// Null means the applied state is unknown, which forces the next Update to compute and
        /// apply visibility even if the camera has not moved.
        /// </summary>
        private bool? wasVisible;

        /// <summary>
        /// Init overwrites the own-transform caches, and the camera cache is replaced after the
        /// first visibility check.
        /// </summary>
        private Vector3 cachedOwnPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        private Quaternion cachedOwnRotation = new Quaternion(0,0,0,-1);

        private Vector3 cachedCameraPosition = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);

        /// <summary>
        /// Set all the properties required by the AutoHider
        /// </summary>
        private void Start()
        {
            planes = null;
            // Outside play mode the component stays enabled even when Init fails, so the editor
            // keeps retrying on transform changes.
            if ( !Init() && Application.isPlaying)
            {
                enabled = false;
            }
            if (Application.isPlaying)
            {
                // Colliders are included here, unlike in OnDisable, so play starts with everything
                // shown unless invert is set.
                SetState( !invert, true );
            }
        }

        /// <summary>
        /// Reset the renderers to their default visibility when this object is disabled
        /// </summary>
        private void OnDisable()
        {
            wasVisible = null;
            if (Application.isPlaying)
            {
                // Colliders are left as they are on disable; only the renderers or the Image are
                // reset.
                SetState(!invert, false);
            }
        }

        private void OnEnable()
        {
            planes = null;
            Init();
        }

        private void Update()
        {
            bool requireUpdate = false;
            if (!Application.isPlaying || recalculatePlanesOnTransformChanges )
            {
                if (cachedOwnPosition != transform.position || cachedOwnRotation != transform.rotation )
                {
                    planes = null;
                    if ( !Init() )
                    {
                        if ( Application.isPlaying )
                        {
                            enabled = false;
                        }
                    }
                    else
                    {
                        // Forces a visibility recompute below even if the camera has not moved,
                        // since the planes now differ.
                        requireUpdate = true;
                    }
                }
            }

            if ( Application.isPlaying && Camera.main != null)
            {
                if (planes != null && planes.Length > 0)
                {
                    if (renderers != null || colliders != null)
                    {
                        Vector3 newCameraPosition = Camera.main.transform.position;
                        if ( !wasVisible.HasValue || cachedCameraPosition != newCameraPosition || requireUpdate )
                        {
                            bool visible = CalculateVisibility( newCameraPosition );

                            // SetState runs only on a change, so renderers toggled by other code
                            // are left alone while visibility is steady.
                            if (!wasVisible.HasValue || wasVisible.Value != visible)
                            {
                                SetState( visible );
                                wasVisible = visible;
                            }
                            cachedCameraPosition = newCameraPosition;
                        }
                        return;
                    }
                }
                // Reached when there are no planes or both component arrays are null; a missing
                // main camera skips this and leaves the component enabled.
                enabled = false;
            }
        }

        private bool Init()
        {
            cachedOwnPosition = transform.position;
            cachedOwnRotation = transform.rotation;

            if (directions != null && directions.Length > 0)
            {
                planes = new Plane[directions.Length];
                for (int i = 0; i < directions.Length; i++)
                {
                    // Example: with identity rotation, angle 0 gives normal (0,0,-1) and angle 90
                    // gives (-1,0,0).
                    Vector3 normalDir = transform.rotation * Quaternion.AngleAxis(directions[i], Vector3.up) * Vector3.back;
                    normalDir = normalDir.normalized; //I'm just not sure about the new 2017 plane normalization.
                    planes[i] = new Plane(normalDir, transform.position);
                }

                renderers = GetComponentsInChildren<Renderer>(true);
                colliders = GetComponentsInChildren<Collider>(true);

                // Colliders alone do not count; an assigned deactivateObject is enough even
                // without renderers.
                return planes != null && planes.Length > 0 && ( (renderers != null && renderers.Length > 0) || deactivateObject != null);
            }
            return false;
        }

        private bool CalculateVisibility(Vector3 cameraPosition)
        {
            bool visible = false;
            for (int i = 0; i < planes.Length; i++)
            {
                // Visible as soon as the camera is on the side opposite the normal of any one
                // plane. Example: with normals (0,0,-1) and (-1,0,0) through the origin, a camera
                // at (-3,0,-3) is on the normal side of both and so hidden, while one at (3,0,-3)
                // is visible.
                visible |= !planes[i].GetSide(cameraPosition);
            }
            visible ^= invert;
            return visible;
        }

        private void SetState( bool state, bool changeColliderStates = true)
        {
            // An assigned Image takes precedence: only it is toggled, and renderers and colliders
            // keep their state.
            if ( deactivateObject != null )
            {
                deactivateObject.enabled = state;
                return;
            }
            if ( renderers != null )
            {
                foreach (Renderer r in renderers)
                {
                    r.enabled = state;
                }
            }

            //Colliders currently do not have to match renderers
            if (colliders != null)
            {
                if ( changeColliderStates )
                {
                    foreach ( Collider c in colliders )
                    {
                        c.enabled = state;
                    }
                }
            }
        }
    }
}
