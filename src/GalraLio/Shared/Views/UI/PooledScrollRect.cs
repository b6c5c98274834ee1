/*
 * Shows a long list of draggable items in a ScrollRect using a fixed pool of item wrappers.
 * SetOptions stores the items once, and Init sizes the content, binds one wrapper per item up to
 * the pool size and centres the view. Each LateUpdate fades wrappers near the edges and moves
 * wrappers that pass a threshold to the opposite end, binding them to the item a pool length away.
 * It also toggles the ellipsis images.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.Shared.Views.UI {

	/// <summary>
	/// ScrollRect, that looped and pooled elements inside itself, that is able to drag his children
	/// </summary>
	[RequireComponent(typeof(ScrollRect))]
	public class PooledScrollRect : MonoBehaviour {
		[SerializeField, EditorAssigned]
		private ScrollRect scrollRect;

		/// <summary>
		/// number of items
		/// </summary>
		private int realCount = 5;

		public List<TypedDraggableOptions> AllItems;
		private List<DraggableItemWrapper> draggableItemWrappers = new List<DraggableItemWrapper>();

		[SerializeField, EditorAssigned] private RectTransform content;
		private Vector2 contentDefaultPosition;

		/// <summary>
		/// Value of a vertical/horizontal dimension of draggables
		/// </summary>
		public float DraggableHeight = 120;

		public float Radius;

		/// <summary>
		/// Space, that is placed between draggables inside scroll rect
		/// </summary>
		public float Spacing = 40;

		/// <summary>
		/// of y from custom content position, where alpha become 0 (y is distance from center to border in px)
		/// </summary>
		public int MinAlphaValueY = 300;

		/// <summary>
		/// of y from custom content position, where alpha starts to decrease from 1 (y is distance from center to border in px)
		/// </summary>
		public int MaxAlphaValueY = 280;

		[SerializeField, EditorAssigned] private BaseDirection direction;

		[SerializeField, EditorAssigned] private Offset offsetType;

		public Image UpEllipsis;
		public Image DownEllipsis;

		[SerializeField, EditorAssigned] private Material disabledMaterial;
		public Material DisabledMaterial => disabledMaterial;

		/// <summary>
		/// Turning scrolling on has an effect only with more than three items; shorter lists stay
		/// fixed.
		/// </summary>
		public bool EnableScroll {
			get { return scrollRect.enabled; }
			set {
				if (value)
					scrollRect.enabled = realCount > 3;
				else {
					scrollRect.enabled = false;
				}
			}
		}

		[SerializeField, EditorAssigned] private int sideOffset;
		[SerializeField, EditorAssigned] private int wrappersCount;

		/// <summary>
		/// Max angle of the drag direction, in degrees, at which a draggable starts dragging while scroll is enabled
		/// </summary>
		public int DraggablesMaxAngle = 20;
		
		/// <summary>
		/// Min angle of the drag direction, in degrees, at which a draggable starts dragging while scroll is enabled
		/// </summary>
		public int DraggablesMinAngle = -60;

		/// <summary>
		/// The content is the first grandchild of this object; the wrapper template is cloned until
		/// the pool holds wrappersCount wrappers, and a count of one or less keeps only the
		/// template.
		/// </summary>
		private void Awake() {
			scrollRect = GetComponent<ScrollRect>();
			content = (RectTransform) transform.GetChild(0).GetChild(0);
			contentDefaultPosition = content.anchoredPosition;
			
			var itemWrapper = GetComponentInChildren<DraggableItemWrapper>();
			draggableItemWrappers.Add(itemWrapper);
			for (var i = 0; i < wrappersCount - 1; i++) {
				draggableItemWrappers.Add(Instantiate(itemWrapper, itemWrapper.transform.parent));
			}
		}

		/// <summary>
		/// Each wrapper keeps the instance it received in Init, so a later reassignment, such as
		/// the one in OnDrawGizmos, does not reach the wrappers.
		/// </summary>
		public OffsetStrategy offsetStrategy;
		private void SetStrategy() {
			if (offsetType == Offset.None) {
				offsetStrategy = new NoOffsetStrategy();
				return;
			}
				
			offsetStrategy = new CircularOffsetStrategy {
				RadiusPx = Radius
			};
		}

		private RectTransform contentRectTransform;
		private float height;
		private void Init(float indexToLookAt = 1.5f) {
			SetStrategy();
			realCount = AllItems.Count;

			// Each item takes one slot of DraggableHeight + Spacing, plus two spacings and two
			// side offsets; with 5 items, 120, 40 and 0 this gives 5 * 160 + 80 = 880.
			height = realCount * (DraggableHeight + Spacing) + Spacing * 2 + sideOffset * 2;
			contentRectTransform = content.GetComponent<RectTransform>();
			contentRectTransform.SetSizeWithCurrentAnchors(direction == BaseDirection.Vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, height);
			contentRectTransform.anchoredPosition = new Vector2(contentRectTransform.anchoredPosition.x, 0);
			
			var i = 0;
			foreach (var item in draggableItemWrappers) {
				// Wrappers beyond the item count stay inactive; with more items than wrappers,
				// only the first wrappersCount items are bound here.
				item.gameObject.SetActive(realCount > i);
				if (realCount <= i) {
					continue;
				}
				item.RealNumber = i;
				item.OffsetStrategy = offsetStrategy;
				// Slots run against BaseDirectionVector; with 120 and 40, item 0 sits at -120 and
				// item 1 at -280 along the direction.
				item.GetComponent<RectTransform>().anchoredPosition = BaseDirectionVector * (-(DraggableHeight + Spacing * 3) / 2 - i * (DraggableHeight + Spacing) - sideOffset);
				item.SetOptions(AllItems[i]);

				var draggable1 = item.GetComponentInChildren<UiDraggable>();
				draggable1.ShouldStartDragPredicate = ShouldStartDragPredicate;
				
				i++;
			}
			scrollRect.enabled = realCount > 3;
			if (EnableScroll) {
				LookAtOption(indexToLookAt);
			}
			if (!EnableScroll) {
				UpEllipsis.enabled = false;
				DownEllipsis.enabled = false;
			}
				
		}

		/// <param name="index">0 is first</param>
		public void LookAtOption(float index) {
			float sizeOfOnePx = DraggableHeight + Spacing;
			// Moves the content so that slot index sits where the middle item is; with 5 items the
			// middle is 2, so index 1.5 shifts the content by half a slot (80 px) against the
			// direction, keeping the perpendicular coordinate.
			var itemToLook = (realCount - 1) / 2f;
			var itemsToMove = itemToLook - index;
			var projectionNormal = new Vector2(BaseDirectionVector.y, -BaseDirectionVector.x);
			var currentContentPos = (Vector2)Vector3.Project(contentRectTransform.anchoredPosition, projectionNormal);
			contentRectTransform.anchoredPosition = (-BaseDirectionVector * itemsToMove * sizeOfOnePx) + currentContentPos;
		}

		private bool ShouldStartDragPredicate(UiDraggable draggable, Vector3 totalDeltaLocal) {
			if (!EnableScroll) {
				return true;				
			}

			// The angle from the right is signed by the vertical sign: right gives 0, up 90 and
			// down -90, and Mathf.Sign of zero is 1, so left gives 180. With the defaults, only
			// gestures between 60 degrees down and 20 degrees up start a drag while scrolling is
			// on.
			var angle = Vector3.Angle(totalDeltaLocal.normalized, Vector3.right) * Mathf.Sign(totalDeltaLocal.y);
			if (angle > DraggablesMaxAngle || angle < DraggablesMinAngle) {
				return false;
			}

			return true;
		}

		private Vector2 BaseDirectionVector => direction == BaseDirection.Vertical ? Vector2.up : Vector2.left;

		/// <summary>
		/// Calculate alpha-values
		/// </summary>
		[UsedImplicitly]
		public void LateUpdate() {
			if (realCount == 0) return;
			
			foreach (var item in draggableItemWrappers) {
				var relativePosition = GetPositionRelativeToMe(item.transform);

				// Wrappers up to MaxAlphaValueY from the centre stay opaque, and alpha falls
				// linearly to 0 at MinAlphaValueY; with 280 and 300, a wrapper 290 px away gets
				// 0.5. The band needs MinAlphaValueY greater than MaxAlphaValueY.
				var alpha = Mathf.Min(Mathf.Abs(relativePosition), MinAlphaValueY);
				alpha -= MaxAlphaValueY;
				alpha /= (MinAlphaValueY - MaxAlphaValueY);
				alpha = Mathf.Clamp01(alpha);
				alpha = 1 - alpha;

				item.GetComponent<CanvasGroup>().alpha = alpha;
			}

			if (realCount > draggableItemWrappers.Count) {
				// The recycle threshold is half the pool length, but never less than
				// MinAlphaValueY; six 160-px wrappers give max(1000, 600) / 2 = 500 px.
				var centerPos = Mathf.Max(draggableItemWrappers.Count * (DraggableHeight + Spacing) + Spacing, MinAlphaValueY * 2);
				while (true) {
					var item = content.GetChild(0);
					var positionRelativeToMe = GetPositionRelativeToMe(item);
					// The first sibling is the topmost; past the threshold it jumps a pool length
					// the other way and takes the item wrappersCount later. This repeats until the
					// new first sibling is inside the threshold or no such item exists, keeping
					// sibling order equal to slot order.
					if (positionRelativeToMe > centerPos / 2f) {
						var itemWrapper = item.GetComponent<DraggableItemWrapper>();
						if (itemWrapper.RealNumber + draggableItemWrappers.Count < realCount) {
							itemWrapper.RealNumber += draggableItemWrappers.Count;
							// We need to move on the neccessary number of draggables down to create the illusion of endless scrolling
							itemWrapper.GetComponent<RectTransform>().anchoredPosition += -BaseDirectionVector * (DraggableHeight + Spacing) * draggableItemWrappers.Count;
							itemWrapper.SetOptions(AllItems[itemWrapper.RealNumber]);
							item.SetAsLastSibling();
							item = content.GetChild(0);
							continue;
						}

						break;
					}

					break;
				}

				while (true) {
					var item = content.GetChild(content.childCount - 1);
					var positionRelativeToMe = GetPositionRelativeToMe(item);
					// Mirror case: the last sibling beyond the opposite threshold jumps back a
					// pool length and takes the item wrappersCount earlier.
					if (positionRelativeToMe < -centerPos / 2f) {
						var liveImage = item.GetComponent<DraggableItemWrapper>();
						if (liveImage.RealNumber - draggableItemWrappers.Count >= 0) {
							liveImage.RealNumber -= draggableItemWrappers.Count;
							// We need to move on the neccessary number of draggables up to create the illusion of endless scrolling
							liveImage.GetComponent<RectTransform>().anchoredPosition += BaseDirectionVector * (DraggableHeight + Spacing) * draggableItemWrappers.Count;
							liveImage.SetOptions(AllItems[liveImage.RealNumber]);
							item.SetAsFirstSibling();
							item = content.GetChild(content.childCount - 1);
							continue;
						}

						break;
					}

					break;
				}
			}
			var firstInHierarchy = content.GetChild(0).GetComponent<DraggableItemWrapper>();		
			// Earlier items outside the pool, or a first wrapper beyond the fade edge, mean
			// content lies above.
			if (firstInHierarchy.RealNumber > 0 || GetPositionRelativeToMe(firstInHierarchy.transform) > MinAlphaValueY) {
				UpEllipsis.enabled = true;
			} else {
				UpEllipsis.enabled = false;
			}

			// Capping the index at realCount - 1 picks the last active wrapper when spare wrappers
			// are inactive.
			var lastInHierarchy = content.GetChild(Mathf.Min(content.childCount - 1, realCount - 1)).GetComponent<DraggableItemWrapper>();
			if (lastInHierarchy.RealNumber < realCount - 1 || GetPositionRelativeToMe(lastInHierarchy.transform) < -MinAlphaValueY) {
				DownEllipsis.enabled = true;
			} else {
				DownEllipsis.enabled = false;
			}
		}

		private float GetPositionRelativeToMe(Transform tr) {
			// Signed distance of the transform's pivot from this object's pivot along
			// BaseDirectionVector, in local units; positive means further along that vector.
			var relativePosition = Vector3.Project(transform.InverseTransformPoint(tr.TransformPoint((Vector3.zero))), BaseDirectionVector);
			
			return relativePosition.magnitude * Mathf.Sign(Vector2.Dot(relativePosition, BaseDirectionVector));
		}

		/// <summary>
		/// A second call is logged and ignored; Init then centres on slot 1.5.
		/// </summary>
		public void SetOptions(IEnumerable<TypedDraggableOptions> options) {
			if (AllItems != null) {
				Debug.LogError("Pooled Scroll rect don't support reinint init in runtime - please, create another one");
				return;
			}
			
			AllItems = options.ToList();
			Init();
		}

		[UsedImplicitly]
		private void OnDrawGizmos() {
			// Rebuilds the strategy so the editor preview follows the current Offset setting, then
			// draws the offset path in 5 px steps across the fade range.
			SetStrategy();

			Gizmos.color = Color.red;
			for (var i = -MinAlphaValueY; i < MinAlphaValueY; i += 5) {
				var AB = transform.TransformVector(BaseDirectionVector * i);
				var v1 = transform.position + AB + transform.TransformVector(offsetStrategy.GetOffsetAt(i));
				var v2 = transform.position + transform.TransformVector(BaseDirectionVector * (i + 5)) + transform.TransformVector(offsetStrategy.GetOffsetAt(i + 5));
				Gizmos.DrawLine(v1, v2);
			}
		}

		public void RefreshVisible() {
			// Rebinds each active wrapper to its current item without moving anything.
			foreach (var wrapper in draggableItemWrappers.Take(realCount)) {
				wrapper.SetOptions(AllItems[wrapper.RealNumber]);
			}
		}
	}
}
