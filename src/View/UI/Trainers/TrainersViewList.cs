/*
 * List of trainer rows whose Awake uses its own transform as the item root and hides the element
 * keyed item.
 */
using UnityEngine;

using GalraLio.MyGym.Presentation.Base;

using GalraLio.MyGym.Data;

using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.UI.Base;

namespace GalraLio.MyGym.View.UI.Trainers {
public class TrainersViewList : UIViewList<TrainersViewItem> {


	private void Awake() {
		itemsRoot = gameObject.transform;
		genericView.SetActive("item", false);
	}

}

}
