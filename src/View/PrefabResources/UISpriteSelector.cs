/*
 * Holds the coins and fitbucks sprites that UISelectableSprite reads through its spritesPrefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.PrefabResources
{
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/Prefab Resources/UI Sprite Selector")]
	public class UISpriteSelector : MonoBehaviour {

		public Sprite coinsIcon;
		public Sprite fitbucksIcon;
		
	}
}
