/*
 * Sport-club zone info. Availability comes from the sportsmen logic and the countdown from the
 * sport-club room's skippable process. When the feature is usable, icons come from the lane quest
 * state, sportsmen who have finished exercising and a finished room expansion. A click either
 * shows the room's locked view or transits into the room, depending on the availability type.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Assets;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.View.UI.GlobalView.Zones
{
    public class SportClubZoneInfoProvider : UnblockableZoneInfoProvider
    {
        [Inject]
        public LogicSportsmen Sportsmen { get; set; }
        [Inject]
        public SportLaneQuestLogic Quests { get; set; }
        [Inject]
        public IRoomManager RoomManager { get; set; }

        protected override string ZoneNameKey => "unlockSportClubHeader";
        protected override CanUseFeatureResult FeatureAvailable => Sportsmen.CanUseMyFeature;
        /// <summary>
        /// The room is looked up again each time this property is read.
        /// </summary>
        protected override Logic.Common.SkipLogic.ITimedProcess TimedProcess => RoomManager.Get<SportClubRoom>().Skippable;

        protected override IEnumerable<Sprite> GetStatusIcons()
        {
            // Any lane quest state other than waiting for new quests gives one lane-quest icon.
            if (Quests.CurrentLaneQuest.State != Logic.Quests.SportQuest.SportLaneQuest.LaneQuestState.WaitForNewQuests)
            {
                yield return Icons.GlobalView.LaneQuestsAvailable;
            }

            var readySportsmens = Sportsmen.members.Where(sportsman => sportsman.state == PersonState.ExerciseComplete);
            foreach (var sportsman in readySportsmens)
            {
                // Each ready sportsman gets the icon for their sportsman type from the shared GUI
                // collection.
                var sportsmenIcons = SingletonResource<GUICollections>.instance.sportsmenIcons;
                var icon = sportsmenIcons.GetSportsmanIcon(sportsman.sportsmanType);
                yield return icon;
            }

            var skippable = RoomManager.Get<SportClubRoom>().Skippable;
            // The expansion icon needs a skippable process whose skip mode is set and whose time
            // has run out.
            if (skippable != null
                && skippable.SkipMode != Logic.Common.SkipLogic.SkipMode.None
                && skippable.TimeLeft <= 0)
            {
                // Expand level 1 yields the boxing room icon and level 2 the tennis room icon;
                // other levels yield none.
                int roomExpandStage = RoomManager.Get<SportClubRoom>().ExpandLevel;
                if (roomExpandStage == 1)
                {
                    yield return Icons.GlobalView.BoxingRoomIcon;
                }
                else if (roomExpandStage == 2)
                {
                    yield return Icons.GlobalView.TennisRoomIcon;
                }
            }
        }

        public override void OnSignClicked()
        {
            // The room name feeds the locked message key; for example, a name X gives the key
            // unlockXMessage.
            var name = RoomManager.GetRoomNameOfType(RoomType.SportClub);
            switch (FeatureAvailable.Type)
            {
                // A level-locked club shows the room's locked view with a message built from the
                // room name and the needed level.
                case CanUseFeatureResult.ResultType.LockedNeededLevel:
                    var presentation = Object.FindObjectOfType<RoomsPresenterBase>();
                    var room = presentation.GetRoomOfType(RoomType.SportClub);
                    room.ShowLockedView(Loc.Get($"unlock{name}Message", FeatureAvailable.Level));
                    break;
                case CanUseFeatureResult.ResultType.CanUse:
                case CanUseFeatureResult.ResultType.AvailableForUnlock:
                case CanUseFeatureResult.ResultType.Pending:
                    // Open, unlock-ready and pending clubs go into the room instead.
                    RoomManager.TryTransitTo(RoomType.SportClub);
                    break;
                // Other availability types ignore the click.
                default:
                    break;
            }
        }
    }
}
