using UnityEngine;

namespace GalraLio.MyGym.View.UI.OverheadUI
{
	/// <summary>
	/// How overhead icons follow the camera zoom; OverheadUIManager hands it to each icon that may
	/// scale.
	/// </summary>
	public class ZoomSettings : ScriptableObject
	{
	}
}
