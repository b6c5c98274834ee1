/*
 * Base for mapping an item's scroll position to a local visual offset.
 */
using UnityEngine;

namespace GalraLio.Shared.Views.UI {

	public abstract class OffsetStrategy  {
		public abstract Vector3 GetOffsetAt(float myY);
	}
}
