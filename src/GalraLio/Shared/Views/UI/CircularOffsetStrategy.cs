/*
 * Maps an item's position along the list to a local offset that places it on a circular arc of
 * radius RadiusPx.
 */
using UnityEngine;

namespace GalraLio.Shared.Views.UI {

	public class CircularOffsetStrategy : OffsetStrategy {
		public float RadiusPx { get; set; }

		#region implemented abstract members of OffsetStrategy
		public override Vector3 GetOffsetAt (float myY) {
			var center = new Vector2 (RadiusPx, -myY);
			var angle = myY / RadiusPx;
			// For example, with RadiusPx 100 and myY 50, the angle is 0.5 and the returned offset
			// is about (12.2, -2.1).
			angle = Mathf.Clamp (angle, -Mathf.PI / 2, Mathf.PI / 2);

			float circleOffsetX = -Mathf.Cos (angle) * RadiusPx;
			float circleOffsetY = Mathf.Sin (angle) * RadiusPx;
			return center + new Vector2 (circleOffsetX, circleOffsetY);
		}
		#endregion
	}
}
