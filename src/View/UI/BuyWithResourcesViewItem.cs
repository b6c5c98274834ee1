/*
 * List item for buying with resources; Awake finds its icon, label and price children by name, and
 * the write-only setters fill them in.
 */
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI {
	public class BuyWithResourcesViewItem : UIBaseViewListItem {
		private Image imgIcon;
		private Text txt;
		private GameObject objPrice;
		private Text txtPrice;

		private void Awake () {
			base.Awake ();
			// If a child with one of these names is missing, Find returns null and Awake throws.
			imgIcon = transform.Find ("ImgIcon").GetComponent<Image> ();
			txt = transform.Find ("Text").GetComponent<Text> ();
			objPrice = transform.Find("Price").gameObject;
			txtPrice = objPrice.transform.GetComponentInChildren<Text>();
		}

		public Sprite sprite {
			set {
				imgIcon.sprite = value;
			}
		}

		public string text {
			set {
				txt.text = value;
			}
		}

		public bool priceOn {
			set {
				objPrice.SetActive (value);
			}
		}

		public int price {
			set {
				txtPrice.text = value.ToString ();
			}
		}
	}
}
