/*
 * Drives one row of the trainers list through a UIGenericView, turning write-only properties into
 * text, sprite, slider, active-state and button-callback updates on named child elements. Awake
 * looks up the two portrait anchors, builds or reuses four client slots and wires the info button.
 * The mode setter chooses which of the info, hire and locked sections is visible and which anchor
 * later portrait assignments use, so mode has to be set before portrait. Clicking info reports the
 * row's idx through actionShowInfo.
 */
using System;

using UnityEngine;

using GalraLio.MyGym.Presentation.Base;

using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.Data;
using GalraLio.MyGym.View.UI.Base;

namespace GalraLio.MyGym.View.UI.Trainers {


[RequireComponent(typeof(UIGenericView))]
public class TrainersViewItem : UIBaseViewListItem {

	public enum ViewMode {
		Hire, Info, Locked
	}

	public System.Action<int> actionShowInfo;

	/// <summary>
	/// Each action setter replaces the callback of the named button; there is no getter, so the
	/// wired callback cannot be read back.
	/// </summary>
	public System.Action actionHire { set { genericView.SetButtonCallback("btnHire", value); } }
	public System.Action actionAssign { set { genericView.SetButtonCallback("btnAssign", value); } }
	public System.Action actionLevelUp { set { genericView.SetButtonCallback("btnLvlUp", value); } }

	public bool canAssign { set { genericView.SetActive("btnAssign", value); } }

	public bool levelUpOn { set { genericView.SetActive("btnLvlUp", value); } }

	public bool isFull { set { genericView.SetActive("btnFull", value); } } 

	public ViewMode mode { set { SetViewMode(value); } }

	public string nameOfPerson { set { genericView.SetText("name", value); } }
	public string level { set { genericView.SetText("level", value); } }

	public string expTxt { set { genericView.SetText("expTxt", value); } }
	public float expProgress { set { genericView.SetSliderValue("expProgress", value); } }

	public int levelUnlock { set { genericView.SetText("levelUnlock", value.ToString()); } }

	public GalraLio.MyGym.Data.Cost hirePrice { set { SetCost(value); } }

	/// <summary>
	/// Button, price text and price icon are toggled together, so the price appears and disappears
	/// with its button.
	/// </summary>
	public bool hireBtnOn {
		set {
			genericView.SetActive("btnHire", value);
			genericView.SetActive("hirePrice", value);
			genericView.SetActive("hirePriceIcon", value);
		}
	}

	public bool skillTooLow { set { genericView.SetActive("btnSkillTooLow", value); } }

	public CharacterPortrait portrait { set { SetPortrait(value); } }

	protected CharacterPortrait portraitObject;

	private Transform portraitInfo;
	private Transform portraitHire;
	private Transform portraitHolder;

	[HideInInspector]
	public TrainerClientInfoView[] clients = new TrainerClientInfoView[4];
	public GameObject clientSlotPrefab;

	private void Awake() {
		base.Awake();
		var clientsHolder = genericView.GetTransform("clientsHolder");

		portraitInfo = genericView.GetTransform("portraitInfo");
		portraitHire = genericView.GetTransform("portraitHire");

		CreateClientSlots( clientsHolder, clientSlotPrefab, genericView, clients );

		genericView.SetButtonCallback("btnInfo", OnInfoClick);
	}

	private void SetCost(GalraLio.MyGym.Data.Cost cost) {
		genericView.SetText("hirePrice", cost.value.ToString());
		genericView.SetSprite("hirePriceIcon", cost.GetSprite());
	}

	private void OnInfoClick() {
		if (actionShowInfo != null) {
			actionShowInfo(idx);
		}
	}

	/// <summary>
	/// Static and driven only by its parameters. For each of four slot indices it looks for a child
	/// named TrainerClientSlot_i and takes its TrainerClientInfoView; if none exists it
	/// instantiates slotPrefab under clientsHolder, names it and gives its generic view the same
	/// alias. Calling it again reuses the existing slots instead of adding more. clients must hold
	/// at least four entries.
	/// </summary>
	public static void CreateClientSlots(Transform clientsHolder, GameObject slotPrefab, UIGenericView genericView, TrainerClientInfoView[] clients) {
		for (int i = 0; i < 4; i++) {
			var name = "TrainerClientSlot_" + i.ToString();
			var existObj = genericView.GetGameObject(name);
			if (existObj == null) {
				var obj = UIBaseView.InstantiatePrefab(slotPrefab, clientsHolder, name);
				clients[i] = obj.GetComponent<TrainerClientInfoView>();
				clients[i].name = "TrainerClientSlot_" + i.ToString();
				clients[i].genericView.alias = clients[i].name;
			} else {
				clients[i] = existObj.GetComponent<TrainerClientInfoView>();
			}
		}
	}

	private void SetViewMode( ViewMode viewMode ) {
		genericView.SetActive("info", viewMode == ViewMode.Info);
		genericView.SetActive("hire", viewMode == ViewMode.Hire);
		genericView.SetActive("locked", viewMode == ViewMode.Locked);

		// Locked clears the holder, after which portrait assignments are ignored and any portrait
		// already shown stays where it was.
		if (viewMode == ViewMode.Hire) {
			portraitHolder = portraitHire;
		}
		else if (viewMode == ViewMode.Info) {
			portraitHolder = portraitInfo;
		} else {
			portraitHolder = null;
		}
	}

	/// <summary>
	/// Does nothing while no holder is set. Otherwise it hides the previous portrait first and then
	/// shows the new one under the current holder; passing null only hides the old one.
	/// </summary>
	private void SetPortrait(CharacterPortrait portrait) {
		if (portraitHolder != null) {
			if (portraitObject != null) {
				portraitObject.Hide();
				portraitObject = null;
			}

			if (portrait != null) {
				portrait.Show(portraitHolder);
				portraitObject = portrait;
			}
		}
	}
}

}
