/*
 * Opens the sport agency window, or a locked window explaining why the feature cannot be used yet.
 * When click handling is set up, it can also place an overhead icon at a child of the tagged scene
 * object. Clicking the icon goes through TryClick. The icon is visible only while the feature can
 * be used, and it refreshes on level-up and on room size updates. Clicks are blocked in club edit
 * mode and during other tutorials.
 */
using strange.extensions.mediation.impl;
using System;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Rooms;
using GalraLio.MyGym.Logic.SportAgency.Facade;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using GalraLio.MyGym.View.UI.OverheadUI.Data;
using GalraLio.MyGym.View.UI.WindowTypes;
using UnityEngine;
using UnityEngine.EventSystems;
using JetBrains.Annotations;
using GalraLio.MyGym.Presentation.Facades;
using Object = UnityEngine.Object;

namespace GalraLio.MyGym.Presentation.Openers
{
    public class SportAgencyOpener : FeatureOpener
    {
        [Inject] public LogicSportAgency LogicSportAgency { get; set; }
        [Inject] public LogicTutorial LogicTutorial { get; set; }
        [Inject] public WindowWithOptionsRequest WindowWithOptionsRequest { get; set; }
        [Inject] public LevelUpSignal LevelUpSignal { get; set; }

        /// <summary>
        /// Tag of the scene object that holds the icon_attachment child.
        /// </summary>
        public static readonly string sportAgencyTag = "SportAgency";
        private static readonly string iconAttachmentObjectName = "icon_attachment";
        public SingleActionIcon.Holder overheadIcon;

        protected override void PrepareClickHandler()
        {
            base.PrepareClickHandler();

            // The icon is created only when the tagged object and its icon_attachment child both
            // exist. If either is missing, nothing is shown and nothing is logged.
            if (overheadIcon != null)
            {
                var attachmentObject = GameObject.FindGameObjectWithTag(sportAgencyTag);
                if (attachmentObject != null)
                {
                    var attachmentTransform = attachmentObject.transform.Find(iconAttachmentObjectName);
                    if (attachmentTransform != null)
                    {
                        overheadIcon.Instantiate(this, true);

                        overheadIcon.instance.onClick.AddListener(OnOverheadUiClick);
                        // Gets the attachment's position once, as a Vector3 value, so later
                        // movement of that transform is not followed.
                        overheadIcon.icon.worldPositionProvider
                            = new FixedWorldPositionProvider(attachmentTransform.position, true);

                        var overheadUiData = new OverheadUIDataBuildings { state = OverheadUIDataBuildings.State.SportAgency };
                        overheadUiData.ApplyData(overheadIcon.instance);
                        UpdateOverheadUi();
                    }
                }
            }
            else
            {
                Debug.LogWarningFormat("{0}: Missing Overhead UI Icon prefab.", GetType().Name);
            }

            // These listeners are added even when no icon was created; UpdateOverheadUi checks for
            // a null icon.
            LevelUpSignal.AddListener(OnLevelUp);
            LogicSportAgency.onRoomSizeUpdated += OnRoomUpdated;
        }

        private void OnLevelUp(int level)
        {
            UpdateOverheadUi();
        }

        private void OnOverheadUiClick()
        {
            TryClick();
        }

        private void OnRoomUpdated(Room room)
        {
            UpdateOverheadUi();
        }

        private void UpdateOverheadUi()
        {
            if(overheadIcon != null && overheadIcon.icon != null)
            {
                // Visible exactly when CanUse is true.
                overheadIcon.icon.gameObject.SetActive(LogicSportAgency.CanUseMyFeature.CanUse);
            }
        }
    
        protected override void OnClick(BaseEventData arg)
        {
            // Clicks are ignored in club edit mode, and while any tutorial other than the sport
            // agency one is running.
            if (LogicSportAgency.isClubInEditMode)
            {
                return;
            }
            if (LogicTutorial.IsAnyTutorialRunning && !LogicSportAgency.isSportAgencyTutorialRunning)
            {
                return;
            }

            var canUseResult = LogicSportAgency.CanUseMyFeature;
            // Each lock type opens the locked window with its own message; the level message
            // includes the required level. Any other result type throws.
            switch (canUseResult.Type)
            {
                case CanUseFeatureResult.ResultType.DependencyLocked:
                    WindowWithOptionsRequest.Dispatch(new SportAgencyLocked(), new FeatureLockedWindowOptions
                    {
                        Description = Loc.Get("sportAgencyUnlockMsg")
                    });
                    break;
                case CanUseFeatureResult.ResultType.LockedNeededLevel:
                    WindowWithOptionsRequest.Dispatch(new SportAgencyLocked(), new FeatureLockedWindowOptions
                    {
                        Description = Loc.Get("sportAgencyUnlockLVL", canUseResult.Level)
                    });
                    break;
                case CanUseFeatureResult.ResultType.CanUse:
                    // Looks up the presenter in the scene at the time of the click.
                    FindObjectOfType<PresentationSportAgency>().ShowView();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // The ?. skips removal when the signal was never injected.
            LevelUpSignal?.RemoveListener(OnLevelUp);
        }
    }
}
