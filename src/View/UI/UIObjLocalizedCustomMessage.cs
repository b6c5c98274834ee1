/*
 * Opens the common confirm window's custom message with a localized header and body looked up by
 * the two ids, unless canShowMessage is false.
 */
using UnityEngine;

using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Base;

namespace GalraLio.MyGym.View.UI {


public class UIObjLocalizedCustomMessage : MonoBehaviour {

	public string locHeaderId;
	public string locMessageId;

	public bool canShowMessage = true;

	private BasePresentationCommon common = default(BasePresentationCommon);


	public void ShowMessage() {
		if (canShowMessage) {
			common.gui.confirmWnd.OnCustom(
				Loc.Get(locHeaderId),
				Loc.Get(locMessageId)
			);
		}
	}

}

}
