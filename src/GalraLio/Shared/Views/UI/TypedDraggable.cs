/*
 * Draggable base for typed items; subclasses bind themselves in Init and Disable, and moves are
 * reported through Dragging only when something subscribes.
 */
using System;
using UnityEngine;

namespace GalraLio.Shared.Views.UI {
	public class TypedDraggable : UiDraggable {
		public Material DisabledMaterial { get; set; }

		public virtual void Disable (Material material) {
		}
		
		public event Action<IUiDragGoal, Vector3> Dragging;

		protected override void OnMovingTo (Vector3 point, IUiDragGoal goal) {
			if (Dragging == null)
				return;

			Dragging(goal, point);
		}

		/// <summary>
		/// Also drops the Dragging subscribers.
		/// </summary>
		public override void ClearSubs() {
			base.ClearSubs();
			Dragging = null;
		}

		public virtual void Init(TypedDraggableOptions options) {}
	}
}
