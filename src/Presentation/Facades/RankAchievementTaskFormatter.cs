/*
 * Turns one rank-achievement task into the title, subtitle, step count, progress fraction, hint
 * and icon that a task entry shows. Each public property calls its Get method on every read, so
 * the values follow the task's current state and nothing is cached. Steps and progress read
 * stepsCompleted for Iteration tasks and the task's current level otherwise, both measured against
 * the goal. For OpenSportRoom tasks the goal is used as a room number to pick the room name and
 * icon. Localization keys are built from the task type's enum name plus a suffix such as "Header"
 * or "Message".
 */
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.RankAchievement;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.View.UI;
using GalraLio.MyGym.View.Rooms.LinearExpandRoom;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades {
    public class RankAchievementTaskFormatter {
        /// <summary>
        /// Read on every property access; sportRoom is only needed for the OpenSportRoom icon
        /// lookup.
        /// </summary>
        LogicRankAchievementsTask task;
        LinearExpandRoomView sportRoom;

        public RankAchievementTaskFormatter(LogicRankAchievementsTask task, LinearExpandRoomView sportRoom) {
            this.task = task;
            this.sportRoom = sportRoom;
        }

        public string title
        {
            get { return GetTitle(); }
        }
        public string subTitle {
            get { return GetSubTitle(); }
        }
        public string steps {
            get { return GetSteps(); }
        }
        public float progress {
            get { return GetProgress(); }
        }
        /// <summary>
        /// The hint reuses the task header as its title, so both change together.
        /// </summary>
        public string hintTitle {
            get { return title; }
        }

        public string hintDesc {
            get { return GetHint();}
        }

        public Sprite icon {
            get { return GetIcon(); }
        }

        /// <summary>
        /// A zero goal returns an empty string instead of text like "0/0". A completed task always
        /// shows the full goal. For example, with goal 5 it shows "5/5" even if the counter is
        /// higher, and an unfinished Iteration task with stepsCompleted 2 shows "2/5".
        /// </summary>
        string  GetSteps() {
            if(task.type == RankAchievementType.OpenSportRoom) return string.Empty;
            int intentSteps = 0;
            int goalSteps = task.data.task.goal;
            if (goalSteps == 0) return string.Empty;
            if (task.completed) return goalSteps + "/" + goalSteps;

            if(task.data.type == RankAchievementsTaskData.TaskType.Iteration) {
                intentSteps = task.data.stepsCompleted;
            }else {
                intentSteps = task.GetCurrentLevel();
            }

            return intentSteps + "/" + goalSteps;
        }

        /// <summary>
        /// Completion is checked before the OpenSportRoom case, so a finished room task reports 1
        /// and an unfinished one reports 0. Other tasks divide progress by the goal: level 3 of
        /// goal 4 gives 0.75.
        /// </summary>
        float GetProgress() {
            if (task.completed) return 1;
            if (task.type == RankAchievementType.OpenSportRoom) return 0;
            if (task.data.type == RankAchievementsTaskData.TaskType.Iteration) {
                return (float)task.data.stepsCompleted / (float)task.data.task.goal;
            } else {
                return (float)task.GetCurrentLevel() / (float)task.data.task.goal;
            }
        }

        /// <summary>
        /// The goal holds the room number here. Rooms 2 and 3 have localized names. Any other
        /// number logs an error and falls back to plain text such as "Room #4".
        /// </summary>
        string LocalizedRoomName() {
            if (task.data.task.goal == 2) return Loc.Get("unlockSportClubRoom2Header");
            if (task.data.task.goal == 3) return Loc.Get("unlockSportClubRoom3Header");
            Debug.LogError("No localization name for sport room " + task.data.task.goal);
            return "Room #" + task.data.task.goal;
        }

        public string GetTitle() {
            // For example, the BuyEquip type reads the key "BuyEquipHeader".
            return Loc.Get(task.type.ToString() + "Header");
        }
        public string GetSubTitle() {
            // The message is a format string. OpenSportRoom and BuyTree fill {0} with a name.
            // BuyEquip, MakeJuice and HarvestFruits fill {0} with the goal and {1} with the
            // equipment or storable name.
            var message = Loc.Get(task.type.ToString() + "Message");

            if (task.type == RankAchievementType.OpenSportRoom) {
                return string.Format(message, LocalizedRoomName());
            } else if (task.type == RankAchievementType.BuyEquip) {
                return string.Format(message, task.data.task.goal, LocalizedEquipName(task.id));
            }else if(task.type == RankAchievementType.MakeJuice) {
                return string.Format(message, task.data.task.goal, task.parameter.AsStorableType().Name());
            }else if(task.type == RankAchievementType.HarvestFruits) {
                return string.Format(message, task.data.task.goal, task.parameter.AsStorableType().Name());
            }else if(task.type == RankAchievementType.BuyTree) {
                return string.Format(message, Loc.Get("JuiceBarFruitTree_"+DataTables.instance.fruitTrees[task.id].name));
            }
            // Other types format with the goal only when the message contains a brace, so messages
            // without placeholders pass through unchanged.
            if (message.Contains("{")) {
                return string.Format(message, task.data.task.goal);
            } else {
                return message;
            }
        }

        /// <summary>
        /// Unknown ids log an error and return the id as digits, so the subtitle still renders.
        /// </summary>
        public string LocalizedEquipName(int id) {
            var name = DataTables.instance.estateTypes;
            if (name.ContainsKey(id)) {
                return Loc.Get(name[id].locNameId);
            } else {
                Debug.LogError("LocalizedEquipName wrong id "+id);
                return id.ToString();
            }
        }
        string LocalizedJuiceName(int idx) {
            // An index past the end of juiceRecipes yields the literal "WRONG IDX" instead of
            // throwing.
            if (DataTables.instance.juiceRecipes.Length > idx) {
                var d = DataTables.instance.juiceRecipes[idx];
                return Loc.Get(d.loc_id);
            } else {
                return "WRONG IDX";
            }
        }

        string GetHint() {
            // Switches on the type stored in the task data, not on task.type. Five types have
            // their own hint key and all others share the general hint.
            if (task.data.task.type == RankAchievementType.OpenSportClub) {
                return Loc.Get("OpenSportClubHint");
            }
            else if (task.data.task.type == RankAchievementType.BuySportsmen) {
                return Loc.Get("BuySportsmenHint");
            }
            else if (task.data.task.type == RankAchievementType.SellSportsmen) {
                return Loc.Get("SellSportsmenHint");
            }
            else if (task.data.task.type == RankAchievementType.ReachStyle) {
                return Loc.Get("ReachStyleHint");
            }
            else if (task.data.task.type == RankAchievementType.WatchAd) {
                return Loc.Get("WatchAdHint");
            } else {
                return Loc.Get("GeneralAchievementHint");
            }
        }

        Sprite GetIcon() {
            switch (task.type) {
                case RankAchievementType.OpenSportRoom:
                    var lst = sportRoom.expandAvailableIcons;
                    // Room number 2 maps to icon index 1. An index beyond the icon array returns
                    // null.
                    var idx = task.data.task.goal - 1;
                    if (idx < lst.Length) {
                        return lst[idx];
                    } else {
                        return null;
                    }
                case RankAchievementType.MakeJuice:
                case RankAchievementType.HarvestFruits:
                case RankAchievementType.BuyTree:
                    // Fruit and juice tasks carry a storable type in parameter, and that type
                    // supplies the icon.
                    return task.parameter.AsStorableType().GetIcon();
                case RankAchievementType.CompleteJuiceQuest:
                    // Every juice-quest task shows the apple juice icon, whatever the quest is.
                    return Storable.OfType<Logic.JuiceBar.AppleJuice>().GetIcon();
                default:
                    {
                        // The enum's integer value indexes the shared icon list, so list order
                        // must match the enum. Values past the list's end return null.
                        var iconMap = GUICollections.instance.rankAchievementIconList.items;
                        if ((int)task.type < iconMap.Length)
                        {
                            return iconMap[(int)task.type].sprite;
                        }
                        else
                        {
                            return null;
                        }
                    }
            }
        }

    }
}
