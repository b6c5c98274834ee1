/*
 * A draggable debug panel that wires its controls in Awake and exposes them as properties for
 * outside code to hook, mostly looking them up through the generic view by alias. Awake also sets
 * up tab switching, the labels of the notification sliders and the language dropdown. Start copies
 * the main camera controller's settings into the camera sliders, hides the panel and injects
 * dependencies through the GUI root. Each time the panel is enabled, OnEnable syncs the debug
 * toggles with static debug flags. Deleting the save takes two clicks, money grants and closing
 * are raised as events, and vertical dragging is clamped by the panel height.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Analytics;
using Firebase.InstanceId;
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.Windows.General;
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI {
	public class DbgView : UIGenericMonoBehaviour, IDragHandler, IBeginDragHandler {
		/// <summary>
		/// Tint applied to the delete-save button after the first click, showing that the next
		/// click raises the delete event; OnEnable restores the original color.
		/// </summary>
		public Color deleteSaveEnabledColor = Color.green;
		/// <summary>
		/// Limits how far the panel can be dragged down: OnDrag clamps y between -(height -
		/// dragLimitMargin) and 0, so with a height of 800 the range is -750 to 0.
		/// </summary>
		public float dragLimitMargin = 50f;
		[NotNull]
		public event Action onHide;
		[NotNull]
		public event Action<int, int> onAddMoneyEvent;
		[NotNull]
		public event Action<bool> onPerformSaveGameDelete;

		[SerializeField, EditorAssigned]
		private Slider pinchThresholdSlider;
		[SerializeField, EditorAssigned]
		private Slider twistThresholdSlider;
		[SerializeField, EditorAssigned]
		private Slider moveMultiplierSlider;
		[SerializeField, EditorAssigned]
		private Slider zoomMultiplierSlider;
		[SerializeField, EditorAssigned]
		private Slider cameraSmoothnessSlider;

		/// <summary>
		/// Write-only: assigning replaces the click handler of the button with this alias, and the
		/// next property does the same for its own button.
		/// </summary>
		public System.Action OnDropAchievementsCallback
		{
			set { genericView.SetButtonCallback("btnDropAchievements", value); }
		}

		public System.Action OnSyncAchievementsCallback
		{
			set { genericView.SetButtonCallback("btnSyncAchievements", value); }
		}

		/// <summary>
		/// Filled by the injector call at the end of Start, so OnNewDayClick depends on Start
		/// having run.
		/// </summary>
		[Inject]
		public NewDayStarted NewDayStarted { get; set; }

		public Button btnDeleteSave { get; private set; }
		public Button btnZeroMoney { get; private set; }
		public Button btnNewDay { get; private set; }
		public Button btnOneMinuteLeft { get; private set; }
		public Button btnAddExpToLevel { get; private set; }
		public Button btnPushTest { get; private set; }
		public Button btnSkipLaneQuest { get; private set; }
		public Button btnAddSportsman { get; private set; }
		public Button btnRateUs { get; private set; }
		public Button btnMoarMoney { get; private set; }

		public IncDecControl profileLvl { get; private set; }
		public IncDecControl resources { get; private set; }

		public Toggle toggleSave { get; private set; }

		public Toggle toggleDelteFromServer { get; private set; }

		public Toggle toggleTutorial { get; private set; }

		public Toggle togglePromos { get; private set; }

		public Toggle toggleUseAnyEquipment { get; private set; }

		public Toggle fastEquipmentBreakage { get; private set; }

		public Dropdown resourceTypeSelector { get; private set; }

		public InputField inputAddCoins { get; private set; }
		public InputField inputAddFitBucks { get; private set; }

		public Text adTimerLeft { get; private set; }

		public Text dpiText { get; private set; }

		/// <summary>
		/// Assigned in Awake, so it refers to the most recently awakened panel.
		/// </summary>
		[CanBeNull]
		public static DbgView instance { get; private set; }

		/// <summary>
		/// Captured in Awake so the tint from the first delete click can be undone.
		/// </summary>
		private Color deleteSaveOriginalColor;
		/// <summary>
		/// Armed by the first delete click and cleared only in OnEnable, so once armed, every later
		/// click raises the delete event.
		/// </summary>
		private bool deleteSaveTried;

		/// <summary>
		/// Anchored y at the start of a drag; the drag offset is added to it.
		/// </summary>
		private float dragStartPos;

		private RectTransform rectTransform;

		private GUIRoot _gui;

		/// <summary>
		/// Looked up again on every access, not cached.
		/// </summary>
		public Button resetNotificationsToDefault
			=> genericView.GetComponent<Button>("resetNotificationsToDefaultBtn");

		/// <summary>
		/// Each notification panel property resolves its alias on every access; Awake uses them to
		/// find a slider and its DenominatorValue label.
		/// </summary>
		private Transform dailyQuestNotificationTransform
			=> genericView.GetTransform("notificationPanel_dailyQuestNotification", false);

		private Transform equipAssemblyNotificationTransform
			=> genericView.GetTransform("notificationPanel_equipAssemblyNotification", false);

		private Transform visitorFininshExerciseNotificationTransform
			=> genericView.GetTransform("notificationPanel_visitorFininshExerciseNotification", false);

		private Transform resourceCooldownFinishNotificationTransform
			=> genericView.GetTransform("notificationPanel_resourceCooldownFinishNotification", false);

		private Transform laneQuestCooldownFinishNotificationTransform
			=> genericView.GetTransform("notificationPanel_laneQuestCooldownFinishNotification", false);

		private Transform laneQuestPrepareFinishNotificationTransform
			=> genericView.GetTransform("notificationPanel_laneQuestPrepareFinishNotification", false);

		private Transform sportsmanFinishExerciseNotificationTransform
			=> genericView.GetTransform("notificationPanel_sportsmanFinishExerciseNotification", false);

		private Transform dailyActiveNotificationTransform
			=> genericView.GetTransform("notificationPanel_dailyActiveNotification", false);

		public GUIRoot gui
		{
			get { return GetGUI(); }
		}

		/// <summary>
		/// Lazily finds the GUI root once; if the lookup yields null, nothing is cached and the
		/// next call searches again.
		/// </summary>
		private GUIRoot GetGUI()
		{
			if (_gui != null)
				return _gui;
			_gui = GameObjectExtension.FindComponent<GUIRoot>("_GUIRoot");
			return _gui;
		}

		private void Awake()
		{
			instance = this;
			rectTransform = GetComponent<RectTransform>();

			// Deactivating first triggers OnDisable, which removes listeners and snaps the panel
			// back, before onHide subscribers run.
			genericView.SetButtonCallback("btnClose", () =>
			{
				gameObject.SetActive(false);
				onHide?.Invoke();
			});

			// Each toggle under tabsView shows or hides the element whose alias is "tab_" plus the
			// toggle's GameObject name; a toggle named "Camera" drives "tab_Camera". A missing tab
			// only logs an error.
			var toggles = genericView.GetTransform("tabsView", false).GetComponentsInChildren<Toggle>();
			for (var i = 0; i < toggles.Length; i++)
			{
				// A fresh local per iteration, so each lambda refers to its own toggle.
				Toggle toggle = toggles[i];
				toggle.onValueChanged.AddListener(
					(bool isOn) =>
					{
						var elementAlias = "tab_" + toggle.gameObject.name;
						Transform tab = genericView.GetTransform(elementAlias, false);
						if (tab == null)
						{
							Debug.LogErrorFormat(
								"Can't find dbg tab with generic item alias '{0}', skip dbg tabs switching...",
								elementAlias);
							return;
						}

						tab.gameObject.SetActive(isOn);
					}
				);
			}


			btnDeleteSave = genericView.GetComponent<Button>("BtnDeleteSave");
			btnDeleteSave.onClick.AddListener(OnDeleteClick);

			btnAddExpToLevel = genericView.GetComponent<Button>("BtnAddExpToLevel");

			// Read after the button lookup, before any click can tint it.
			deleteSaveOriginalColor = btnDeleteSave.targetGraphic.color;
			
			genericView.SetButtonCallback("BtnShowPromo", () => 
                            {
				GetInstanceIdStuff();
                            } );
			
			btnMoarMoney = genericView.GetComponent<Button>("BtnMoarMoney");
			btnMoarMoney.onClick.AddListener(OnMoarMoneyClick);

			btnZeroMoney = genericView.GetComponent<Button>("BtnZeroMoney");

			btnNewDay = genericView.GetComponent<Button>("BtnNewDay");
			btnNewDay.onClick.AddListener(OnNewDayClick);

			btnOneMinuteLeft = genericView.GetComponent<Button>("BtnOneMinute");
			btnOneMinuteLeft.onClick.AddListener(OneMinuteLeft);

			btnPushTest = genericView.GetComponent<Button>("PushTest");

			btnSkipLaneQuest = genericView.GetComponent<Button>("btnSkipLaneQuest");

			btnAddSportsman = genericView.GetComponent<Button>("btnAddSportsman");

			btnRateUs = genericView.GetComponent<Button>("RateUs");

			// These toggles are found by child name under this transform, not through the generic
			// view aliases.
			toggleUseAnyEquipment = transform.GetComponentInChild<Toggle>("ToggleUseAnyEquipment");
			fastEquipmentBreakage = transform.GetComponentInChild<Toggle>("ToggleFastEquipmentBreakage");
			toggleSave = transform.GetComponentInChild<Toggle>("ToggleNoSave");
			toggleDelteFromServer = transform.GetComponentInChild<Toggle>("ToggleRemoveFromServer");
			toggleTutorial = transform.GetComponentInChild<Toggle>("ToggleNoTutorial");
			togglePromos = transform.GetComponentInChild<Toggle>("TogglePromos");

			profileLvl = genericView.GetComponent<IncDecControl>("ProfileLvl");
			resources = genericView.GetComponent<IncDecControl>("Resources");
			resourceTypeSelector = genericView.GetComponent<Dropdown>("ResourceTypeSelector");
			inputAddCoins = genericView.GetComponent<InputField>("AddCoins");
			inputAddFitBucks = genericView.GetComponent<InputField>("AddFitBucks");
			adTimerLeft = genericView.GetComponent<Text>("AdTimeLeft");
			dpiText = genericView.GetComponent<Text>("Dpi");

			// Written once in Awake; the text is not refreshed later.
			dpiText.text = string.Format("Dpi: {0}, koef: {1}", Screen.dpi, TouchHelper.GetDpiCoef());

			// Each notification panel echoes its slider value into its DenominatorValue text on
			// change; the label is not written until the first change.
			var dailyQuestNotificationDenValue = dailyQuestNotificationTransform.GetComponentInChildren<Slider>();
			dailyQuestNotificationDenValue.onValueChanged.AddListener(value =>
			{
				dailyQuestNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			var equipAssemblyNotificationDenValue = equipAssemblyNotificationTransform.GetComponentInChildren<Slider>();
			equipAssemblyNotificationDenValue.onValueChanged.AddListener(value =>
			{
				equipAssemblyNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			var vstFinExerciseNotificationDenValue =
				visitorFininshExerciseNotificationTransform.GetComponentInChildren<Slider>();
			vstFinExerciseNotificationDenValue.onValueChanged.AddListener(value =>
			{
				visitorFininshExerciseNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			var spFinishExerciseNotificationDenValue =
				resourceCooldownFinishNotificationTransform.GetComponentInChildren<Slider>();
			spFinishExerciseNotificationDenValue.onValueChanged.AddListener(value =>
			{
				resourceCooldownFinishNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});


			var laneQuestCdFinishNotificationDenValue =
				laneQuestCooldownFinishNotificationTransform.GetComponentInChildren<Slider>();
			laneQuestCdFinishNotificationDenValue.onValueChanged.AddListener(value =>
			{
				laneQuestCooldownFinishNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});


			var laneQuestPrepareFinishNotificationDenValue =
				laneQuestPrepareFinishNotificationTransform.GetComponentInChildren<Slider>();
			laneQuestPrepareFinishNotificationDenValue.onValueChanged.AddListener(value =>
			{
				laneQuestPrepareFinishNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			var spmFinishExerciseNotificationDenValue =
				sportsmanFinishExerciseNotificationTransform.GetComponentInChildren<Slider>();
			spmFinishExerciseNotificationDenValue.onValueChanged.AddListener(value =>
			{
				sportsmanFinishExerciseNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			var dailyActiveNotificationDenValue =
				dailyActiveNotificationTransform.GetComponentInChildren<Slider>();
			dailyActiveNotificationDenValue.onValueChanged.AddListener(value =>
			{
				dailyActiveNotificationTransform
					.Find("DenominatorValue").GetComponent<Text>().text = value.ToString();
			});

			InitLanguagesPanel();
		}

		void OnAddExpToLevel()
		{
		}

		/// <summary>
		/// Requests the instance ID token asynchronously. The continuation runs on the
		/// synchronization context captured at this call, so logging happens there. It logs the
		/// token on success, otherwise the cancel and fault flags and the exception.
		/// </summary>
		void GetInstanceIdStuff()
		{
			Debug.Log("Sending request for instance ID");
			FirebaseInstanceId.DefaultInstance.GetTokenAsync().ContinueWith(task =>
			{
				if (!task.IsCanceled && !task.IsFaulted && task.IsCompleted) {
					Debug.Log(System.String.Format("Instance ID Token {0}", task.Result));
				} else {
					Debug.Log(System.String.Format("Shit's fucked up yo..., canceled: {0}, failed: {1}", task.IsCanceled, task.IsFaulted));
					Debug.LogException(task.Exception);
				}
			}, TaskScheduler.FromCurrentSynchronizationContext());
		}
		
		/// <summary>
		/// The dropdown's index 0 is Russian and index 1 is English; the stored preference "ru"
		/// selects 0, and any other value, or no key at all, selects 1.
		/// </summary>
		void InitLanguagesPanel()
		{
			genericView.SetButtonCallback("quitGameButton", () =>
			{
				Debug.LogError("Exit from monobeh is not supported");
			});


			Dropdown langSelectorDdIfFlg = genericView.GetComponent<Dropdown>("languageDropdown");
			langSelectorDdIfFlg.options = new string[] { "Russian", "English" }.Select(i => new Dropdown.OptionData(i)).ToList();

			if (PlayerPrefs.HasKey("LocalizationLanguage"))
			{
				var lang = PlayerPrefs.GetString("LocalizationLanguage");
				switch(lang) {
				case "ru":
					langSelectorDdIfFlg.value = 0;
					break;
				default:
					langSelectorDdIfFlg.value = 1;
					break;
				}
			}
			else
			{
				langSelectorDdIfFlg.value = 1;
			}
			
			// Added after the initial value is set, so loading the preference does not write it
			// back; choosing index 0 stores "ru", any other index stores "eng", and each choice is
			// saved immediately.
			langSelectorDdIfFlg.onValueChanged.AddListener(id =>
			{
				switch(id) {
				case 0:
					PlayerPrefs.SetString("LocalizationLanguage", "ru");
					PlayerPrefs.Save();
					break;
				default:
					PlayerPrefs.SetString("LocalizationLanguage", "eng");
					PlayerPrefs.Save();
					break;
				}
			});

		}

		private void Start()
		{
			// Slider values are copied only when the main camera carries a CameraController.
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
			{
				twistThresholdSlider.value = cameraController.cameraMove.twistThreshold;
				pinchThresholdSlider.value = cameraController.cameraMove.pinchThreshold;
				moveMultiplierSlider.value = cameraController.cameraMove.moveMultiplier;
				zoomMultiplierSlider.value = cameraController.cameraZoom.zoomMultiplier;
				cameraSmoothnessSlider.value = cameraController.cameraMove.smoothness;
			}

			// The resource type dropdown starts empty, and RefreshShownValue updates its caption
			// to match.
			resourceTypeSelector.ClearOptions();
			resourceTypeSelector.RefreshShownValue();

			// The panel hides itself, which runs OnDisable, and the rest of Start still executes.
			gameObject.SetActive(false);

			var guiRoot = GetGUI();
			// Fills the [Inject] members such as NewDayStarted; until this runs, OnNewDayClick has
			// no signal to dispatch.
			guiRoot.Binder.injector.Inject(this);
		}

		private void OnEnable()
		{
			// isOn is assigned before each AddListener so syncing from the flags does not fire the
			// handlers. The tutorial and promo toggles are inverted: on means the "no" mode is
			// off.
			toggleTutorial.isOn = !LocalDebugData.NoTutorialsMode;
			toggleTutorial.onValueChanged.AddListener(OnToggleNoTutorial);

			togglePromos.isOn = !LocalDebugData.NoPromoMode;
			togglePromos.onValueChanged.AddListener(OnTogglePromos);

            toggleUseAnyEquipment.isOn = DebugHacks.visitorCanUseAnyEquipment;
            toggleUseAnyEquipment.onValueChanged.AddListener(OnToggleUseAnyEquipment);

            fastEquipmentBreakage.isOn = DebugHacks.fastEquipmentBreakage;
            fastEquipmentBreakage.onValueChanged.AddListener(OnToggleFastEquipmentBreakage);

			// Reopening the panel disarms a pending delete confirmation and restores the button
			// color.
			if (deleteSaveTried)
			{
				deleteSaveTried = false;
				btnDeleteSave.targetGraphic.color = deleteSaveOriginalColor;
			}

			// Deactivating the panel stops running coroutines, so a ReEnableMoarMoney cut short by
			// closing would leave the button disabled without this.
			btnMoarMoney.interactable = true;
		}

		private void OnDisable()
		{
			toggleTutorial.onValueChanged.RemoveListener(OnToggleNoTutorial);
			toggleUseAnyEquipment.onValueChanged.RemoveListener(OnToggleUseAnyEquipment);
			fastEquipmentBreakage.onValueChanged.RemoveListener(OnToggleFastEquipmentBreakage);
			// Clears the drag state and snaps the panel back to its anchored origin.
			dragStartPos = 0;
			rectTransform.anchoredPosition3D = Vector3.zero;
		}

		[UsedImplicitly]
		public void TwistThrehsholdChanged(float value)
		{
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
				cameraController.cameraMove.twistThreshold = value;
		}

		[UsedImplicitly]
		public void CameraSmoothnessChanged(float value)
		{
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
				cameraController.cameraMove.smoothness = value;
		}

		[UsedImplicitly]
		public void PinchThrehsholdChanged(float value)
		{
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
				cameraController.cameraMove.pinchThreshold = value;
		}

		[UsedImplicitly]
		public void ZoomMultiplierCahnged(float value)
		{
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
				cameraController.cameraZoom.zoomMultiplier = value;
		}

		[UsedImplicitly]
		public void MoveMultiplierChanged(float value)
		{
			var cameraController = Camera.main.GetComponent<CameraController>();
			if (cameraController != null)
				cameraController.cameraMove.moveMultiplier = value;
		}

		private void OnToggleUseAnyEquipment(bool value)
		{
			DebugHacks.visitorCanUseAnyEquipment = value;
		}

		private void OnToggleNoTutorial(bool value)
		{
			// Inverted: a toggle that is on turns NoTutorialsMode off.
			LocalDebugData.NoTutorialsMode = !value;
		}

		private void OnTogglePromos(bool value)
		{
			LocalDebugData.NoPromoMode = !value;
		}

		private void OnToggleFastEquipmentBreakage(bool value)
		{
			DebugHacks.fastEquipmentBreakage = value;
		}

		private void OnNewDayClick()
		{
			// Dispatches the injected signal with the argument 1.
			NewDayStarted.Dispatch(1);
		}


		private void OneMinuteLeft()
		{
		}

		/// <summary>
		/// First click arms and tints the button; each click while armed raises the delete event
		/// with the server toggle state.
		/// </summary>
		private void OnDeleteClick()
		{
			if (deleteSaveTried)
			{
				onPerformSaveGameDelete?.Invoke(toggleDelteFromServer.isOn);
				return;
			}

			deleteSaveTried = true;
			btnDeleteSave.targetGraphic.color = deleteSaveEnabledColor;
		}

		private void OnMoarMoneyClick()
		{
			int coins = 0;
			int fitBucks = 0;
			// Any parse failure returns without an event and without the cooldown; coins "100"
			// with fitBucks "" throws on the second parse, so nothing is granted.
			try
			{
				coins = Convert.ToInt32(inputAddCoins.text);
				fitBucks = Convert.ToInt32(inputAddFitBucks.text);
			}
			catch (Exception)
			{
				// do nothing
				return;
			}


			// The amounts themselves are not checked for sign: coins -5 with fitBucks 10 still
			// raises (-5, 10). When both are zero there is no event, but the cooldown still
			// starts.
			if (coins > 0 || fitBucks > 0)
				onAddMoneyEvent?.Invoke(coins, fitBucks);

			btnMoarMoney.interactable = false;
			StartCoroutine(ReEnableMoarMoney());
		}

		/// <summary>
		/// Re-enables the money button after one second of scaled game time.
		/// </summary>
		private IEnumerator ReEnableMoarMoney()
		{
			yield return new WaitForSeconds(1);
			btnMoarMoney.interactable = true;
		}

		void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
		{
			// The drag offset is added to this position.
			dragStartPos = rectTransform.anchoredPosition3D.y;
		}

		void IDragHandler.OnDrag(PointerEventData eventData)
		{
			// Both the current and the press raycast must be valid, so dragging over empty space
			// leaves the panel unmoved.
			var currentRaycast = eventData.pointerCurrentRaycast;
			if (!currentRaycast.isValid)
				return;

			var pressRaycast = eventData.pointerPressRaycast;
			if (!pressRaycast.isValid)
				return;

			var anchoredPos = rectTransform.anchoredPosition3D;
			// The offset is measured from the original press point. With height 800 and margin 50,
			// a start of 0 and delta -900 clamps to -750, and delta +100 clamps to 0.
			var delta = eventData.pointerCurrentRaycast.screenPosition.y
			            - eventData.pointerPressRaycast.screenPosition.y;

			var newPos = dragStartPos + delta;

			var min = -(rectTransform.rect.height - dragLimitMargin);
			if (newPos < min)
				newPos = min;
			else if (newPos > 0)
				newPos = 0;

			anchoredPos.y = newPos;

			rectTransform.anchoredPosition3D = anchoredPos;
		}
	}
}
