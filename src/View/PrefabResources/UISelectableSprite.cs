/*
 * Shows an Image with the coins or fitbucks sprite from a UISpriteSelector on spritesPrefab, or
 * hides the object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.PrefabResources
{
	[AddComponentMenu("Kingdom/View/Prefab Resources/UI Selectable Sprite")]
	public class UISelectableSprite : MonoBehaviour {
		
		public GameObject spritesPrefab;
		UISpriteSelector sprites;
		Image img;

		void Awake()
		{
			img = GetComponent<Image>();

			// The selector is read only here, so spritesPrefab must be set before Awake.
			sprites = spritesPrefab.GetComponent<UISpriteSelector>();
		
		}		

		public void Coins(){
			
			gameObject.SetActive(true);
			img.sprite = sprites.coinsIcon;
		}

		public void FitBucks(){
			gameObject.SetActive(true);
			img.sprite = sprites.fitbucksIcon;
		}
		public void Empty(){
			gameObject.SetActive(false);
		}
	}	
}
