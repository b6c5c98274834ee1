using System;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.InteropServices;
using GalraLio.InspectorHelpers;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
	[AddComponentMenu("Kingdom/View/UI/Overhead UI/Overhead UI Manager")]
	[DisallowMultipleComponent]
	public class OverheadUIManager : MonoBehaviour
	{
		public static OverheadUIManager instance { get; private set; }

		[SerializeField] protected ZoomSettings zoomSettings = null;

		private Canvas canvas;
		/// <summary>
		/// Filled from this object's children on LateUpdate after a hierarchy change, not by
		/// registration; capacity 128 only avoids early regrowth.
		/// </summary>
		private List<IIconManage> icons = new List<IIconManage>(128);

		private bool childrenListChanged;

		private bool forceUpdatePosition;
		/// <summary>
		/// Infinity never equals a real camera position, so the first LateUpdate always counts as a
		/// camera move and forces a full position update.
		/// </summary>
		private Vector3 cachedMainCameraPosition = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		private Quaternion cachedMainCameraRotation = Quaternion.identity;

		/// <summary>
		/// True: icons are shown unless their sorting layer is listed in sortingLayerExceptions;
		/// false: only listed layers are shown.
		/// </summary>
		private bool defaultDisplayMode = true; // static icons display only exceptions
		private List<int> sortingLayerExceptions = new List<int>(8); // sorting layers to be used in filter
		private Comparison<IIconManage> sorter;

		//==============================


		#region MONO

		void Awake()
		{
			// Singleton: a second manager destroys its own GameObject and leaves the existing
			// instance in place.
			if (OverheadUIManager.instance != null)
			{
				Debug.LogWarningFormat("Destroying duplicate '{0}' object - only one is allowed per scene!", this.gameObject.name);
				Destroy(this.gameObject);
				return;
			}

			canvas = this.GetComponent<Canvas>();

			OverheadUIManager.instance = this;
		}

		void Start()
		{
		}

		void OnDestroy()
		{
			if (icons.Count > 0)
			{
				Debug.LogFormat("Some icons are still active! Count: {0}.", icons.Count);
			}

			// Only the live instance clears the static, so a destroyed duplicate cannot null out
			// the real manager.
			if (OverheadUIManager.instance == this)
			{
				OverheadUIManager.instance = null;
			}
		}

		void OnEnable()
		{
			// Resetting to infinity forces every icon to reposition on the first frame after
			// re-enabling, even if the camera never moved.
			cachedMainCameraPosition = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
		}

		void OnDisable()
		{
		}

		void OnTransformChildrenChanged()
		{
			childrenListChanged = true; // force gathering icon owners' transforms
		}

		void LateUpdate()
		{
			if (OverheadUIManager.instance == null)
			{
				return;
			}
            
			Camera cameraMain = Camera.main;
			if (cameraMain == null)
			{
				return;
			}

			Transform cameraTransform = cameraMain.transform;

			// Screen Space Overlay canvases take a null camera for screen-point conversion; other
			// modes use the canvas camera.
			Camera cameraUI = (canvas.renderMode == RenderMode.ScreenSpaceOverlay) ? null : canvas.worldCamera;

			// check if main camera's parameters changed // to avoid unnecessary updates
			if (cameraTransform.position != cachedMainCameraPosition || cameraTransform.rotation != cachedMainCameraRotation)
			{
				// memorize camera's position & rotation
				cachedMainCameraPosition = cameraTransform.position;
				cachedMainCameraRotation = cameraTransform.rotation;

				forceUpdatePosition = true;
			}

			// gather icon owners in scene if some icons added or children's order changed
			if (childrenListChanged)
			{
				// Refills the existing list in place, including inactive children, so no new list
				// is allocated.
				gameObject.GetComponentsInChildren(true, icons);

				forceUpdatePosition = true; // all data reset
				childrenListChanged = false;
			}

			// iterating icons
			foreach (IIconManage ioi in icons)
			{
				bool visibility = ioi.IsVisible && CheckSortingLayervisibility(ioi.SortingLayer);
				if (visibility)
				{
					// The last argument is true when the icon's layer is not an exception; the
					// call can still report the icon as not visible.
					visibility = ioi.UpdatePositionAndScale(cameraMain, cameraUI, forceUpdatePosition, !sortingLayerExceptions.Contains(ioi.SortingLayer), zoomSettings);
				}

				if (visibility) // check if behind the camera
				{
					Vector3 position = ioi.Transform.position;
					// Positive z means in front of the camera; anything at or behind it falls
					// through to be hidden.
					if (position.z > 0)
					{
						continue; // leave it visible
					}
				}

				// The z of -1000000 also fails the z > 0 check below, so hidden icons are skipped
				// when sibling order is set.
				ioi.Transform.position = new Vector3(0, 0, -1000000); // hide icon, if is not visible - more reliable than setting active, because there may be other components that took control of active state
			}

			// sort
			if (icons.Count > 1)
			{
				if (this.sorter == null)
				{
					// The comparer is taken once from the first icon's Compare and reused for
					// every later list, so all icons must share one ordering.
					this.sorter = new Comparison<IIconManage>(icons[0].Compare);
				}

				// Insertion sort is cheap when the order barely changes between frames, which is
				// the usual case here.
				icons.InsertionSort(this.sorter);

				for (int i = 0; i < icons.Count; i++)
				{
					Transform subject = icons[i].Transform;
					if (subject.gameObject.activeSelf && subject.position.z > 0) // fix for warning: the transforms of elements going through calculated icon and children's list in which indexes become changed are inactive OR behind camera
					{
						// The index is offset by one, so sibling slot 0 is never given to an icon.
						subject.SetSiblingIndex(i + 1);
					}
				}
			}
		}

		#endregion


		#region PUBLIC METHODS

		/// <summary>
		/// Set default display mode - a static icon on instance display it (or not). In this case exceptions is a complete opposite.
		/// </summary>
		/// <param name="defaultToShowAll">display mode</param>
		public void SetDefaultDisplayMode(bool defaultToShowAll = true)
		{
			defaultDisplayMode = defaultToShowAll;
			forceUpdatePosition = true;
		}

		public void ClearLayerExceptions()
		{
			sortingLayerExceptions.Clear();
			forceUpdatePosition = true;
		}

		public void AddSortingLayerException(int sortingLayerID)
		{
			if (!sortingLayerExceptions.Contains(sortingLayerID))
			{
				sortingLayerExceptions.Add(sortingLayerID);
			}

			forceUpdatePosition = true;
		}

		private bool CheckSortingLayervisibility(int sortingLayerID)
		{
			// Listed layers invert the default: with defaultDisplayMode false, only listed layers
			// are visible.
			return !sortingLayerExceptions.Contains(sortingLayerID) ? defaultDisplayMode : !defaultDisplayMode;
		}

		#endregion
	}
}
