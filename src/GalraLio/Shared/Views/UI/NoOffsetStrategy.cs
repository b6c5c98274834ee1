/*
 * Offset strategy that leaves every item on the straight scroll line.
 */
using UnityEngine;

namespace GalraLio.Shared.Views.UI {
	class NoOffsetStrategy : OffsetStrategy {
		public override Vector3 GetOffsetAt(float myY) {
			return Vector3.zero;
		}
	}
}
