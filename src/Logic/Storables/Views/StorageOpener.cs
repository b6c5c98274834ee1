/*
 * Opens the storage window when the storage building or its overhead icon is clicked, but only
 * from player level 5. On game start it finds the scene's StorageCityObject and builds a
 * world-space icon at its "icon_attachment" child. It also pushes the current capacity ratio to
 * that object. The level-up and storage-updated signals are subscribed in Start and removed in
 * OnDestroy. They keep the icon's visibility and the building's fill state current.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Presentation.Openers;
using GalraLio.MyGym.View;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Data;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.Logic.Storables.Views {
	public class StorageOpener : FeatureOpener {
		[Inject]
		public WindowRequestSignal WindowRequestSignal { get; set; }

		[Inject]
		public IStorage Storage { get; set; }
		
		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }
		
		[Inject]
		public LevelUpSignal LevelUp { get; set; }
		
		[Inject]
		public StorageUpdatedSignal StorageUpdated { get; set; }
		
		/// <summary>
		/// A single level gate is used for both icon visibility and clicks; below level 5 the icon
		/// is hidden and clicks do nothing.
		/// </summary>
		private bool IsAvaliable => PlayerProfile.level >= 5;

		private StorageCityObject storageObj;

		[SerializeField] private SingleActionIcon.Holder overheadIcon;

		protected override void Start() {
			base.Start();
			LevelUp.AddListener(OnLevelUp);
			StorageUpdated.AddListener(OnStorageUpdated);
		}

		protected override void OnGameStarted(bool arg) {
			base.OnGameStarted(arg);
			storageObj = FindObjectOfType<StorageCityObject>();
			if (overheadIcon != null) {
				var attachPoint = storageObj.transform.Find("icon_attachment");
				// If there is no attachment child, no icon is built, but the capacity ratio is
				// still pushed below.
				if (attachPoint != null) {
					overheadIcon.Instantiate(this, instantiateInWorldSpace: true);
					// The icon passes null event data, which is harmless because OnClick never
					// reads its argument.
					overheadIcon.instance.onClick.AddListener(() => OnClick(null));
					overheadIcon.icon.worldPositionProvider = new FixedWorldPositionProvider(attachPoint.position, inverted: true);
					var data = new OverheadUIDataBuildings {
						state = OverheadUIDataBuildings.State.RoomStorage
					};
					data.ApplyData(overheadIcon.instance);
					// Applies the level gate right after the icon is created, so a low-level
					// player never sees it flash on.
					UpdateOverheadUi();
				}
			}
			else {
				Debug.LogWarningFormat("{0}: Missing Overhead UI Icon prefab.", GetType().Name);
			}
			OnStorageUpdated();
		}

		private void OnStorageUpdated() {
			// storageObj is null until game start; Unity's bool conversion also skips an object
			// that has been destroyed.
			if (storageObj)
				storageObj.OnStorageUpdated(Storage.CapacityRatio);
		}
		
		private void OnLevelUp(int level) {
			// Icon visibility is refreshed on level-up, so the icon appears once level 5 is
			// reached.
			UpdateOverheadUi();
		}
		
		private void UpdateOverheadUi() {
			if (overheadIcon != null && overheadIcon.icon != null) {
				overheadIcon.icon.gameObject.SetActive(IsAvaliable);
			}
		}

		protected override void OnDestroy() {
			base.OnDestroy();
			LevelUp?.RemoveListener(OnLevelUp);
			StorageUpdated?.RemoveListener(OnStorageUpdated);
		}
		
		protected override void OnClick(BaseEventData arg) {
			if (!IsAvaliable)
				return;

			// Requests the window by type; StorageWindow reports this same type.
			WindowRequestSignal.Dispatch(new View.UI.WindowTypes.Storage());
		}
	}
}
