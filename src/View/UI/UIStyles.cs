/*
 * Shared colors for button text and for normal versus owned shop buttons, kept as assignable
 * static fields.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.UI {
public static class UIStyles {

	public static Color txtBtnNormal = Color.white;
	public static Color txtBtnLocked = Color.black;
	public static Color btnShopNormal = new Color(167f/255f, 228f/255f, 0f/255f);
	public static Color btnShopOwned = new Color(255f/255f, 180f/255f, 0f/255f);

}

}
