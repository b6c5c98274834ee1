/*
 * Wraps a TypedDraggable and re-raises its touch and drag events as its own, so callers can swap
 * the draggable without re-wiring their handlers. The base class forwards TouchDown and DragOver
 * directly and leaves tap, touch-up, drag-start and dragging as virtual hooks. The generic
 * subclass overrides those hooks to raise events that carry its Thing payload.
 */
using System;
using UnityEngine;

namespace GalraLio.Shared.Views.UI
{
	public class TypedDraggableOptions<T> : TypedDraggableOptions
	{
		/// <summary>
		/// Each event starts with an empty handler, so it can be raised without a null check.
		/// </summary>
		public event Action<T> Tapped = delegate { };
		public event Action<T> TouchUp = delegate { };
		public event Action<IUiDragGoal, T, Vector3> Dragging = delegate { };
		public event Action<T> DragStarted = delegate { };
		public T Thing { get; set; }

		protected override void UiDraggableOnTapped()
		{
			base.UiDraggableOnTapped();
			Tapped(Thing);
		}

		/// <summary>
		/// Only a touch-up that ends a drag is reported; a release without dragging raises nothing
		/// here.
		/// </summary>
		protected override void UiDraggableOnTouchUp(bool isDragging)
		{
			if (isDragging)
				TouchUp(Thing);
		}

		protected override void UiDraggableOnDragging(IUiDragGoal uiDragGoal, Vector3 point)
		{
			Dragging(uiDragGoal, Thing, point);
		}

		protected override void UiDraggableOnDragStarted()
		{
			DragStarted(Thing);
		}
	}

	public class TypedDraggableOptions
	{
		private TypedDraggable draggable;

		public event Action<TypedDraggable, IUiDragGoal> DragOver = delegate { };

		public event Action TouchDown = delegate { };

		public bool AnimateSelf { get; set; }

		public bool CanBeDraggged { get; set; } = true;
		public Color Color { get; set; } = Color.white;

		public bool Enabled { get; set; } = true;

		public Func<System.Threading.Tasks.Task<Sprite>> Sprite { get; set; }

		public bool IsOwned { get; set; }

		public bool IsNew { get; set; }

		public Action OnItemSeen { get; set; }

		public TypedDraggable Draggable
		{
			get => draggable;
			set
			{
				// Unsubscribing before subscribing leaves exactly one set of handlers when the
				// same draggable is assigned again, and a replaced draggable no longer reaches
				// these events.
				UnSub(draggable);
				draggable = value;
				Sub(value);
			}
		}


		private void Sub(TypedDraggable uiDraggable)
		{
			// A draggable that tests false, such as when null is assigned, is skipped, so
			// Draggable can be cleared.
			if (!uiDraggable)
				return;
			uiDraggable.TouchDown += UiDraggableOnTouchDown;
			uiDraggable.TouchUp += UiDraggableOnTouchUp;
			uiDraggable.DragOver += UiDraggableOnDragOver;
			uiDraggable.DragStarted += UiDraggableOnDragStarted;
			uiDraggable.Dragging += UiDraggableOnDragging;
			uiDraggable.Tapped += UiDraggableOnTapped;
		}

		protected virtual void UiDraggableOnTouchUp(bool value)
		{
		}

		private void UiDraggableOnTouchDown()
		{
			TouchDown();
		}

		protected virtual void UiDraggableOnTapped()
		{
		}

		private void UnSub(TypedDraggable uiDraggable)
		{
			if (!uiDraggable)
				return;

			uiDraggable.TouchDown -= UiDraggableOnTouchDown;
			uiDraggable.TouchUp -= UiDraggableOnTouchUp;
			uiDraggable.DragOver -= UiDraggableOnDragOver;
			uiDraggable.DragStarted -= UiDraggableOnDragStarted;
			uiDraggable.Dragging -= UiDraggableOnDragging;
			uiDraggable.Tapped -= UiDraggableOnTapped;
		}

		protected virtual void UiDraggableOnDragging(IUiDragGoal uiDragGoal, Vector3 point)
		{
		}

		protected virtual void UiDraggableOnDragStarted()
		{
		}

		protected virtual void UiDraggableOnDragOver(IUiDragGoal uiDragGoal)
		{
			// Reports the draggable currently held in the field, not whichever object raised the
			// event.
			DragOver(draggable, uiDragGoal);
		}

		public void AnimateToStart(bool fast)
		{
			// Requires Draggable to be set, because there is no check here.
			Draggable.AnimateToStart(fast);
		}
	}
}
