/*
 * Keeps the sportsmen list window and the HUD sportsmen counter in step with LogicSportsmen. Start
 * wires the window buttons and callbacks and subscribes to room activation and character death or
 * departure; OnDestroy removes those subscriptions. Each rebuild maps
 * logic.GetSportsmenTypes(true) onto rows by position. Selecting a row moves through the sportsmen
 * of that type and centers the camera on the chosen one. Raising capacity first moves into the
 * sport club room and then opens a resource purchase window.
 */
using strange.framework.api;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Helpers;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.Base;
using GalraLio.MyGym.View.UI.HUD.Elements.Buttons;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace GalraLio.MyGym.Presentation.Facades
{
    [DisallowMultipleComponent, AddComponentMenu("Kingdom/Presentation/Facades/Presentation Sportsmen")]
    public class PresentationSportsmen : BasePresenter<PresentationSportsmen, LogicSportsmen>
    {
        /// <summary>
        /// Holds the type picked on the last click. Picking a different type restarts the cycle at
        /// zero.
        /// </summary>
        private SportsmanType lastSelectedType;
        /// <summary>
        /// Position in the cycle through sportsmen of lastSelectedType. It is passed to
        /// logic.SelectNextSportsman and replaced by the value it returns.
        /// </summary>
        private int selectionCounter = 0;

        private CameraController camControl;

        public override void Subscribe(LogicSportsmen logic)
        {
            base.Subscribe(logic);

            gui.hud.Get<SportClubHudButton>().Clicked += OnButtonSportClubClick;
        }

        protected override void Awake()
        {
            base.Awake();
            camControl = Camera.main.GetComponent<CameraController>();
        }

        protected override void Start()
        {
            base.Start();

            var genericView = gui.sportsmen.genericView;

            // The capacity button starts the expansion purchase flow; the sell button opens the
            // sport agency window.
            genericView.SetButtonCallback("btnIncCapacity", ShowExpandMembersLimit);
            genericView.SetButtonCallback("btnSell", gui.sportsmenAgency.Show);

            gui.sportsmen.OnUpdateContentOnShow_Callback = UpdateView;
            gui.sportsmen.OnHide_Callback = OnHide;
            gui.sportsmen.OnItemSelected_Callback = OnItemSelected;

            // Callbacks
            clubInteractionProvider.onRoomDeactivatedEvent += OnRoomDeactivated;
            clubInteractionProvider.onRoomActivatedEvent += OnRoomActivated;
            // These are static events, so OnDestroy removes them again to stop calls into a
            // destroyed presenter.
            StaticEvent<CharacterDeathEvent.Delegate, int>.Event += OnCharacterDeathEvent;
            StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Event += OnCharacterLeavingRoomEvent;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            clubInteractionProvider.onRoomDeactivatedEvent -= OnRoomDeactivated;
            clubInteractionProvider.onRoomActivatedEvent -= OnRoomActivated;
            StaticEvent<CharacterDeathEvent.Delegate, int>.Event -= OnCharacterDeathEvent;
            StaticEvent<CharacterLeavingRoomEvent.Delegate, Person, bool>.Event -= OnCharacterLeavingRoomEvent;
        }

        private void OnCharacterDeathEvent(int id)
        {
            // Ids that are not sportsmen are ignored. The list rebuilds only while visible, but
            // the HUD counter always updates.
            if (logic.IsSportsmensId(id))
            {
                if (gui.sportsmen.isVisible)
                    UpdateView();

                UpdateHUD();
            }
        }

        private void OnCharacterLeavingRoomEvent(Person person, bool kicked)
        {
            if (logic.IsSportsmensId(person.id))
            {
                if (gui.sportsmen.isVisible)
                    UpdateView();

                UpdateHUD();
            }
        }

        public void UpdateView()
        {
            var sportsmenTypes = logic.GetSportsmenTypes(true);

            // Hides the capacity button when logic reports that no more expansion is possible.
            if (!logic.CanExpand())
            {
                gui.sportsmen.genericView.SetActive("btnIncCapacity", false);
            }


            // Rows match types by position; j counts the row index alongside the foreach.
            gui.sportsmen.UpdateItemsCount(sportsmenTypes.Count);
            var viewItems = gui.sportsmen.items;

            int j = 0;
            foreach (var sportsmanType in sportsmenTypes)
            {
                // view item
                var vi = viewItems[j];
                vi.idx = j;
                // Training types use the colored mask. Example: a count of 3 gives x3, and while
                // training that text is wrapped in the color tag.
                const string trainStringMask = "<color=#333333FF>x{0}</color>";
                const string textStringMask = "x{0}";
                vi.text = string.Format(!sportsmanType.isTraining ? textStringMask : trainStringMask,
                    sportsmanType.count);

                vi.sportType = sportsmanType.sportsmanType;
                vi.showTimeIcon = sportsmanType.isTraining;

                ++j;
            }
            gui.sportsmen.sportsmenCount = logic.countRatio;

            // Enabled only when a LogicSportAgency instance resolves from the binder and reports
            // CanUse. A null instance gives false through ?. and == true.
            gui.sportsmen.genericView.GetComponent<Button>("btnSell").interactable =
                ((IInstanceProvider)Binder).GetInstance<LogicSportAgency>()?.CanUseMyFeature.CanUse == true;
        }

        private void OnHide()
        {
        }

        private void OnItemSelected([NotNull] SportsmenViewItem item)
        {
            // Guards against a null item and against an index outside the type list fetched just
            // below.
            if (item == null) return;

            var sportsmenTypes = logic.GetSportsmenTypes(true);
            if (item.idx < 0 || item.idx >= sportsmenTypes.Count) return;

            var sportsmanType = sportsmenTypes[item.idx].sportsmanType;

            // Switching to another type restarts the cycle from its first sportsman.
            if (lastSelectedType != sportsmanType)
            {
                selectionCounter = 0;
            }

            // Stores the counter the logic returns. When it reaches that type's count it wraps to
            // 0. Example: count 2 and a returned 2 give 0, so the next click starts again.
            selectionCounter = logic.SelectNextSportsman(sportsmanType, selectionCounter, item.isTraining);
            if (selectionCounter >= sportsmenTypes[item.idx].count)
            {
                selectionCounter = 0;
            }

            // Centers the camera on the selected actor, shifted by the world offset for the
            // anchorMin of the HUD focus point. Nothing happens if no actor is found.
            var sportsmanActor = characterInteractionProvider.GetCharacterActor(logic.selectedCharacter);
            if (sportsmanActor != null)
            {
                var camOffset = camControl.GetWorldOffsetForNormalizedScreenPoint(gui.hud.focusPointRight025.anchorMin);
                camControl.CenterCameraOn(sportsmanActor.position + camOffset);
            }

            // Set after selection, so the next click compares against this type.
            lastSelectedType = sportsmanType;
        }

        public void UpdateHUD()
        {
            gui.hud.sportsmenCount = logic.countRatio;            
        }

        public void OnRoomDeactivated(string roomName)
        {
            UpdateHUD();
        }

        public void OnRoomActivated(string roomName)
        {
            UpdateHUD();
        }

        public void ShowExpandMembersLimit()
        {
            // Guards direct calls, such as from the confirm window, when no expansion is
            // available.
            if (!logic.CanExpand()) //cannot be here
            {
                Debug.LogError("PresentationSportsmen : upgrade not available");
                return;
            }

            // The purchase window opens only after the transition into the sport club room reports
            // success.
            clubInteractionProvider.TransitionToRoomRequest(
                clubInteractionProvider.GetRoomOfType(Data.Room.RoomType.SportClub).RoomName,
                ExpandMembersLimitShowView);
        }

        private void ExpandMembersLimitShowView(bool onSuccess)
        {
            if (!onSuccess)
            {
                return;
            }

            // Buying for logic.expandCost calls logic.BuyNextExpand. The window's texts show the
            // capacity after the expansion.
            var buyActionView = PresentationBuyHelper.BuyWithResources(gui, playerProfileInteractionProvider,
                logic.expandCost, logic.BuyNextExpand);

            buyActionView.header = Loc.Get("benchExpandHeader");

            var v = buyActionView.IsolateHeader("expandSportsmenLimit");
            v.SetText("newSize", logic.nextCapacity.ToString());
            v.SetText("sportsmansDescription", Loc.Get("benchExpandIncreaseCap"));

            buyActionView.actionButtonPrefixText = Loc.Get("idUpgrade");
        }

        public void HideExpandWindow()
        {
            gui.buyWithResources.Hide();
        }

        [UsedImplicitly()]
        public void WarnSportRoomFull()
        {
            // Confirm leads into the expansion flow. Cancel hides the window and kicks the
            // selected character, if one is selected.
            gui.confirmWnd.OnCannotAddSportsmen("idKick");
            gui.confirmWnd.OnConfirm = ShowExpandMembersLimit;
            gui.confirmWnd.OnCancel = () =>
            {
                gui.confirmWnd.Hide();

                if (characterInteractionProvider.selectedCharacterId != PersonData.InvalidId)
                {
                    characterInteractionProvider.KickVisitor(characterInteractionProvider.selectedCharacterId);
                }
            };
        }

        void OnButtonSportClubClick()
        {
            // Clicks are dropped while the camera is moving automatically.
            if (CameraController.instance.IsAutoMoving)
            {
                return;
            }
            var tRoom = clubInteractionProvider.GetRoomOfType(Data.Room.RoomType.SportClub);
            var camCenter = tRoom.HomeFocusPosition;
            // The room transition starts only if the camera reports success in reaching the room's
            // home focus position.
            CameraController.instance.CenterCameraOn(camCenter, success =>
            {
                if (success)
                {
                    tRoom.StartTransitionToRoom();
                }
            });
        }
    }
}
