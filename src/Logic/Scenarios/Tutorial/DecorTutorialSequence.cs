/*
 * Declares the decor-purchase tutorial sequence. It is needed once the player reaches the decor
 * start level, and Init succeeds only when a club room exists.
 */
using System;
using System.Linq;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Rooms.Facade;

namespace GalraLio.MyGym.Logic.Scenarios.Tutorial
{
    public class DecorTutorialSequence : TutorialSequence
    {
        [Inject]
        public IPlayerProfileManager PlayerProfile { get; set; }

        [Inject]
        public IRoomManager RoomManager { get; set; }

        public override bool IsNeeded
        {
            get { return (PlayerProfile.level >= DecorStartLevel); }
        }

        public override string Id
        {
            get { return ("TutorBuyDecorQuest"); }
        }

        /// <summary>
        /// Takes the lowest level requirement among estate types of subtype Decor, mapping every
        /// other type to int.MaxValue so it never wins, then floors the result at 8. For example,
        /// decor requirements 6 and 10 give a minimum of 6, so the start level is 8. With no decor
        /// types the result is int.MaxValue and IsNeeded stays false. An empty estateTypes table
        /// makes Min throw.
        /// </summary>
        private int DecorStartLevel
        {
            get
            {
                return Math.Max(8, DataTables.instance.estateTypes
                                          .Min(d => d.Value.itemType != EstateType.Subtype.Decor
                                                        ? int.MaxValue
                                                        : d.Value.levelRequirement));
            }
        }

        public override bool Init()
        {
            var clubName = RoomManager.GetRoomNameOfType(RoomType.Club);
            return clubName != null;
        }
    }
}
