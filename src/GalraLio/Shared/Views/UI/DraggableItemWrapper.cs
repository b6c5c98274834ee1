/*
 * Hosts one draggable inside a PooledScrollRect cell. It turns scrolling off while its child is
 * dragged and back on when the drag ends, and each frame it moves the child by the offset strategy
 * for the cell's current position. PooledScrollRect assigns OffsetStrategy and calls SetOptions
 * whenever the cell is bound to another data item.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.Shared.Views.UI {
	/// <summary>
	/// Wrapper to drag item, that correctly work in PooledScrollRect.
	/// </summary>
	public class DraggableItemWrapper : MonoBehaviour {
		private Transform wrappedObject;
		public int RealNumber;

		public OffsetStrategy OffsetStrategy { get; set; }
		public float Radius { get; set; }
		public RectTransform Content;

		private TypedDraggable draggable;

		private TypedDraggableOptions options;

		private PooledScrollRect pooledScrollRect;

		[UsedImplicitly]
		public void Awake() {
			pooledScrollRect = GetComponentInParent<PooledScrollRect>();
		}

		public void Start() {
			draggable = GetComponentInChildren<TypedDraggable>();
			wrappedObject = draggable.transform;
			draggable.DragStarted += TurnOffScroll;
			draggable.DragOver += TurnOnScroll;
		}

		private void TurnOnScroll(IUiDragGoal uiDragGoal) {
			pooledScrollRect.EnableScroll = true;
		}

		private void TurnOffScroll() {
			pooledScrollRect.EnableScroll = false;
		}

		public void LateUpdate() {
			// No offset is applied during a drag, so the child follows the pointer instead of
			// snapping back onto the curve.
			if (draggable == null || draggable.IsDragging) return;
			
			// The content scroll plus the cell's own local position gives the cell's vertical
			// place in the list view.
			var myY = Content.anchoredPosition.y + transform.localPosition.y;
			wrappedObject.localPosition = OffsetStrategy.GetOffsetAt(myY);
		}

		public void SetOptions(TypedDraggableOptions options) {
			// Unlinks the previous options so they no longer point at this reused draggable.
			if (this.options != null)
				this.options.Draggable = null;
			this.options = options;

			// The draggable is looked up here as well, so binding does not depend on Start having
			// run.
			draggable = GetComponentInChildren<TypedDraggable>();
			draggable.AnimateSelf = options.AnimateSelf;
			draggable.DisabledMaterial = pooledScrollRect.DisabledMaterial;
			draggable.Init(options);

			draggable.CanBeDragged = options.Enabled && options.CanBeDraggged;
			this.options.Draggable = draggable;
		}
	}
}
