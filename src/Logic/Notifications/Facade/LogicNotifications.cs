/*
 * Schedules device local notifications for upcoming in-game events when the application is paused,
 * with the presenter doing the scheduling. On start, and on each pause signal after the game has
 * started, all pending local notifications are cleared. On pause, each Update method reads one
 * subsystem and either sets a notification at the relevant UTC time or cancels it by id. The
 * Update methods log exceptions thrown inside their try blocks instead of rethrowing, so such a
 * failure does not stop the later ones. Listeners are added in Start and removed in CleanUp.
 */
using System;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Facades;
using GalraLio.MyGym.Logic.Shop.Facade;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Quests.SportQuest.SportLaneQuest.Facade;
using GalraLio.MyGym.Presentation.Facades;

namespace GalraLio.MyGym.Logic.Notifications.Facade
{
    public class LogicNotifications : LogicComponent<PresentationNotifications, LogicNotifications>
    {
        [Inject] public ApplicationPausedSignal ApplicationPausedSignal { get; set; }
        [Inject] public Core.Game Game { get; set; }
        [Inject] public LevelUpSignal LevelUpSignal { get; set; }
        [Inject] public ShoppingProvider ShoppingProvider { get; set; }
        [Inject] public LogicSportsmen LogicSportsmen { get; set; }
        [Inject] public SportLaneQuestLogic SportLaneQuestLogic { get; set; }
        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }
        [Inject] public Persons.IPersonManager PersonManager { get; set; }
        [Inject] public Logic.JuiceBar.Facade.LogicJuiceBar LogicJuiceBar { get; set; }
        [Inject] public LogicWheelOfFortune LogicWheelOfFortune { get; set; }
        [Inject] public Logic.Quests.Facade.LogicQuests LogicQuests { get; set; }
        [Inject] public Rooms.Facade.IRoomManager RoomManager { get; set; }
        [Inject] public Estate.IEquipmentManager EquipmentManager { get; set; }

        /// <summary>
        /// The presenter schedules the notifications on the device.
        /// </summary>
        private PresentationNotifications LocalNotificationManager => presenter;

        #region Life Cycle

        protected override void Start()
        {
            base.Start();

            // Removes notifications scheduled at the last pause so they do not fire while the game
            // is running.
            LocalNotificationManager.ClearLocalNotifications();

            // Pause signals drive all scheduling; the matching RemoveListener is in CleanUp.
            ApplicationPausedSignal.AddListener(OnApplicationPause);

            // The null-conditional here and in CleanUp lets this component run when no level-up
            // signal is injected; ApplicationPausedSignal has no such guard.
            LevelUpSignal?.AddListener(OnLevelUp);
        }

        protected override void CleanUp()
        {
            ApplicationPausedSignal.RemoveListener(OnApplicationPause);

            LevelUpSignal?.RemoveListener(OnLevelUp);
        }

        #endregion // Life Cycle

        /// <summary>
        /// Both pause (true) and resume (false) clear existing notifications, but only pausing
        /// schedules new ones from current state, so returning to the game leaves none pending.
        /// </summary>
        private void OnApplicationPause(bool pause)
        {
            // Before the game has started, a pause signal neither clears nor schedules anything.
            if (Game.HasStarted)
            {
                LocalNotificationManager.ClearLocalNotifications();

                if (pause)
                {
                    UpdateVisitorsFinishedExercises();
                    UpdateEquipmentAssemblyComplete();
                    UpdateDailyQuest();
                    UpdateSportResourcesCooldownFinished();
                    UpdateSportsmenFinishedExercises();
                    UpdateLaneQuestCooldownFinished();
                    UpdateLaneQuestAlmostFinished();
                    UpdateSportClubUnlock();
                    UpdateJuiceBarUnlock();
                    UpdateJuiceBarOrders();
                    UpdateWheelOfFortune();
                    UpdateDailyActive();
                }
            }
        }

        private void UpdateVisitorsFinishedExercises()
        {
            try
            {
                var utcNow = DateTime.UtcNow;
                // A null person collection is handled like no visitor training and falls through
                // to the cancel below.
                if (PersonManager.persons != null)
                {
                    // Picks the visitor whose exercise ends last (descending order, then first),
                    // so one notification fires after every training visitor has finished; end
                    // times 10:05 and 10:20 give 10:20. End times already past are ignored.
                    var firstExerciseVisitor = PersonManager.persons.Values
                        .Where(p => p is Persons.PersonVisitor && p.isTraining && p.exerciseEndTime > utcNow)
                        .OrderByDescending(p => p.exerciseEndTime)
                        .FirstOrDefault();

                    if (firstExerciseVisitor != null)
                    {
                        LocalNotificationManager.SetNotification("VisitorsFinishedExercises", firstExerciseVisitor.exerciseEndTime, true);
                        return;
                    }
                }

                LocalNotificationManager.CancelLocalNotification("VisitorsFinishedExercises", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'VisitorsFinishedExercises' notification: {0}.",
                    e);
            }
        }

        private void UpdateEquipmentAssemblyComplete()
        {
            try
            {
                var utcNow = DateTime.UtcNow;
                if (EquipmentManager.equipment != null)
                {
                    // Same rule as for visitors: among equipment items still assembling with a
                    // future end time, the one finishing last sets the time.
                    var firstEquipment = EquipmentManager.equipment.Values
                        .Where(e => e.estateType.itemType == Data.Estate.EstateType.Subtype.Equipment && 
                                    e.state == Data.Estate.EquipmentState.Assembling && 
                                    e.assemblyEndTime > utcNow)
                        .OrderByDescending(e => e.assemblyEndTime)
                        .FirstOrDefault();

                    if (firstEquipment != null)
                    {
                        LocalNotificationManager.SetNotification("EquipmentAssemblyComplete", firstEquipment.assemblyEndTime, true);
                        return;
                    }
                }
                
                LocalNotificationManager.CancelLocalNotification("EquipmentAssemblyComplete", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'EquipmentAssemblyComplete' notification: {0}.",
                    e);
            }
        }

        private void UpdateDailyQuest()
        {
            try
            {
                // The null-conditional chain yields null when there are no daily quests, which
                // falls through to the cancel. TimeEnd is used only for ordering; the scheduled
                // time is rebuilt from SecondsToFinish relative to now.
                var dailyQuest = LogicQuests.DailyQuests?.Quests?
                    .Where(q => q.Timer != null && q.Timer.SecondsToFinish > 0f)
                    .OrderByDescending(q => q.Timer.TimeEnd)
                    .FirstOrDefault();
                if (dailyQuest != null)
                {
                    // Example: 3600 seconds left schedules the notification one hour after the
                    // current UTC time.
                    LocalNotificationManager.SetNotification("DailyQuest", DateTime.UtcNow + TimeSpan.FromSeconds(dailyQuest.Timer.SecondsToFinish), true);
                    return;
                }
                
                LocalNotificationManager.CancelLocalNotification("DailyQuest", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'DailyQuest' notification: {0}.",
                    e);
            }
        }

        private void UpdateSportResourcesCooldownFinished()
        {
            try
            {
                if (ShoppingProvider.DefaultShop.GetItems<Shop.Items.SportResourceShopItem>() != null)
                {
                    // Each sport resource shop item is mapped to its timer; items with no timer or
                    // no time left are dropped, and the longest remaining cooldown sets the time.
                    var firstSportResourceTimer = ShoppingProvider.DefaultShop.GetItems<Shop.Items.SportResourceShopItem>()
                        .Select(r => ShoppingProvider.GetTimerForItem(r))
                        .Where(t => t != null && t.SecondsToFinish > 0f)
                        .OrderByDescending(t => t.TimeEnd)
                        .FirstOrDefault();
                    if (firstSportResourceTimer != null)
                    {
                        LocalNotificationManager.SetNotification("SportResourcesCooldownFinished", DateTime.UtcNow + TimeSpan.FromSeconds(firstSportResourceTimer.SecondsToFinish), true);
                        return;
                    }
                }
                LocalNotificationManager.CancelLocalNotification("SportResourcesCooldownFinished", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'SportResourcesCooldownFinished' notification: {0}.",
                    e);
            }
        }

        private void UpdateSportsmenFinishedExercises()
        {
            try
            {
                var utcNow = DateTime.UtcNow;
                if (LogicSportsmen.members != null)
                {
                    var firstExerciseSportsman = LogicSportsmen.members.Where(s => s.isTraining && s.exerciseEndTime > utcNow)
                        .OrderByDescending(s => s.exerciseEndTime)
                        .FirstOrDefault();

                    if (firstExerciseSportsman != null)
                    {
                        // The fourth argument is the localized name from the sportsmen table entry
                        // for the chosen sportsman's currentOrNextSportsmanType.
                        LocalNotificationManager.SetNotification("SportsmenFinishedExercises", firstExerciseSportsman.exerciseEndTime, true,
                            Loc.Get(DataTables.instance.sportsmen[firstExerciseSportsman.currentOrNextSportsmanType].locNameId));
                        return;
                    }
                }
                LocalNotificationManager.CancelLocalNotification("SportsmenFinishedExercises", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'SportsmenFinishedExercises' notification: {0}.",
                    e);
            }
        }

        private void UpdateLaneQuestCooldownFinished()
        {
            // With no current lane quest the method returns without setting or cancelling; the
            // clear in OnApplicationPause has already removed earlier ones.
            if (SportLaneQuestLogic.CurrentLaneQuest != null)
            {
                var laneQuest = SportLaneQuestLogic.CurrentLaneQuest;
                try
                {
                    // Set only while the quest is in WaitForNewQuests and its timer has time left,
                    // at now plus the timer's TimeSpan; any other state cancels.
                    if (laneQuest.State == Quests.SportQuest.SportLaneQuest.LaneQuestState.WaitForNewQuests &&
                        laneQuest.CurrentStateTimer != null &&
                        laneQuest.CurrentStateTimer.SecondsToFinish > 0f)
                    {
                        LocalNotificationManager.SetNotification("LaneQuestCooldownFinished", 
                            DateTime.UtcNow + laneQuest.CurrentStateTimer.TimeSpan, true);
                        return;
                    }

                    LocalNotificationManager.CancelLocalNotification("LaneQuestCooldownFinished", true, true);
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.LogErrorFormat(
                        "Exception while trying to set 'LaneQuestCooldownFinished' notification: {0}.",
                        e);
                }
            }
        }

        private void UpdateLaneQuestAlmostFinished()
        {
            if (SportLaneQuestLogic.CurrentLaneQuest != null)
            {
                var laneQuest = SportLaneQuestLogic.CurrentLaneQuest;
                try
                {
                    // Fires two hours before the progress phase ends: a TimeSpan of 5 hours
                    // schedules at now plus 3 hours. With 2 hours or less left the condition fails
                    // and the notification is cancelled.
                    var hoursLeftBeforeAlmostFinished = TimeSpan.FromHours(2);
                    if (laneQuest.State == Quests.SportQuest.SportLaneQuest.LaneQuestState.ProgressAccumulation && 
                        laneQuest.CurrentStateTimer != null &&
                        laneQuest.CurrentStateTimer.TimeSpan > hoursLeftBeforeAlmostFinished)
                    {
                        LocalNotificationManager.SetNotification("LaneQuestAlmostFinished", 
                            DateTime.UtcNow + laneQuest.CurrentStateTimer.TimeSpan - hoursLeftBeforeAlmostFinished, true);
                        return;
                    }

                    LocalNotificationManager.CancelLocalNotification("LaneQuestAlmostFinished", true, true);
                }
                catch(Exception e)
                {
                    UnityEngine.Debug.LogErrorFormat(
                        "Exception while trying to set 'LaneQuestAlmostFinished' notification: {0}.",
                        e);
                }
            }
        }

        private void UpdateSportClubUnlock()
        {
            try
            {
                var sportClub = RoomManager.Get<Rooms.Types.SportClubRoom>();
                var roomName = sportClub.Name;
                // With a null room name nothing is set or cancelled.
                if (roomName != null)
                {
                    var skippable = sportClub.Skippable;
                    if (skippable != null && skippable.TimeLeft > 0f)
                    {
                        // Id and localization key depend on expand level: for a room named X,
                        // level 0 uses UnlockedX and unlockXHeader, while level 2 uses
                        // UnlockedXRoom and unlockXRoom2Header.
                        var expandLevel = sportClub.ExpandLevel;
                        if (expandLevel > 0)
                        {
                            LocalNotificationManager.SetNotification(string.Format("Unlocked{0}Room", roomName),
                                DateTime.UtcNow + TimeSpan.FromSeconds(skippable.TimeLeft), true,
                                Loc.Get(string.Format("unlock{0}Room{1}Header", roomName, expandLevel)));
                        }
                        else
                        {
                            LocalNotificationManager.SetNotification(string.Format("Unlocked{0}", roomName),
                                DateTime.UtcNow + TimeSpan.FromSeconds(skippable.TimeLeft), true,
                                Loc.Get(string.Format("unlock{0}Header", roomName)));
                        }
                    }
                    else
                    {
                        // Both id forms are cancelled because the expand level under which an
                        // earlier notification was set is not known here.
                        LocalNotificationManager.CancelLocalNotification(string.Format("Unlocked{0}Room", roomName), true, true);
                        LocalNotificationManager.CancelLocalNotification(string.Format("Unlocked{0}", roomName), true, true);
                    }
                }
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set Sport Club unlock notification: {0}.",
                    e);
            }
        }

        private void UpdateJuiceBarUnlock()
        {
            // Read before the try so the catch can put the id in its log message; a null name ends
            // the method without changes.
            var roomName = RoomManager.GetRoomNameOfType(Data.Room.RoomType.JuiceBar);
            try
            {
                if (roomName == null)
                    return;
                
                // Unlike the sport club, this id has no expand-level variant.
                var skippable = RoomManager.Get<Rooms.Types.JuiceBarRoom>().Skippable;
                if (skippable != null && skippable.TimeLeft > 0f)
                {
                    LocalNotificationManager.SetNotification(string.Format("Unlocked{0}", roomName),
                        DateTime.UtcNow + TimeSpan.FromSeconds(skippable.TimeLeft), true,
                        Loc.Get(string.Format("unlock{0}Header", roomName)));
                }
                else
                {
                    LocalNotificationManager.CancelLocalNotification(string.Format("Unlocked{0}", roomName), true, true);
                }
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set '{0}' notification: {1}.",
                    string.Format("Unlocked{0}", roomName),
                    e);
            }
        }

        private void UpdateJuiceBarOrders()
        {
            try
            {
                var result = LogicJuiceBar.CanUseMyFeature;
                // When the feature is unavailable or there are no orders the method returns
                // without cancelling, relying on the clear done in OnApplicationPause.
                if (!result.CanUse || LogicJuiceBar.Orders == null || LogicJuiceBar.Orders.Count <= 0)
                    return;
                
                // The order that finishes last sets the time, so the notification fires after
                // every pending order is done.
                var firstJuiceBarOrder = LogicJuiceBar.Orders
                    .Where(o => o.Time != null && o.Time.SecondsToFinish > 0f)
                    .OrderByDescending(o => o.Time.TimeEnd)
                    .FirstOrDefault();
                if (firstJuiceBarOrder != null)
                {
                    LocalNotificationManager.SetNotification("JuiceBarAllOrdersComplete",
                        DateTime.UtcNow + TimeSpan.FromSeconds(firstJuiceBarOrder.Time.SecondsToFinish), true);
                    return;
                }
                
                LocalNotificationManager.CancelLocalNotification("JuiceBarAllOrdersComplete", true, true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'JuiceBarAllOrdersComplete' notification: {0}.",
                    e);
            }
        }

        private void UpdateWheelOfFortune()
        {
            try
            {
                // Cancelled first and set again only while the wheel timer has time left, so a
                // wheel already available leaves no notification.
                LocalNotificationManager.CancelLocalNotification("WheelOfFortuneAvailable", true, true);

                var now = DateTime.UtcNow;
                if (LogicWheelOfFortune.Timer != null && LogicWheelOfFortune.Timer.SecondsToFinish > 0f)
                    LocalNotificationManager.SetNotification("WheelOfFortuneAvailable", 
                        now + TimeSpan.FromSeconds(LogicWheelOfFortune.Timer.SecondsToFinish), true);
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'WheelOfFortuneAvailable' notification: {0}.",
                    e);
            }
        }

        private void UpdateDailyActive()
        {
            try
            {
                // Cancels once, then schedules one notification per configured day under the same
                // id; days {1, 3, 0} give reminders at now plus 1 day and now plus 3 days.
                LocalNotificationManager.CancelLocalNotification("DailyActive", true, true);

                if (DataTables.instance.balanceData.Notifications.dailyActiveRemainderDays == null)
                    return;

                var now = DateTime.UtcNow;
                foreach (var day in DataTables.instance.balanceData.Notifications.dailyActiveRemainderDays)
                {
                    // Zero or negative days would fall at or before the present, so they are
                    // skipped.
                    if (day <= 0)
                        continue;
                
                    LocalNotificationManager.SetNotification("DailyActive", now + TimeSpan.FromDays(day), false);
                }
            }
            catch(Exception e)
            {
                UnityEngine.Debug.LogErrorFormat(
                    "Exception while trying to set 'DailyActive' notification: {0}.",
                    e);
            }
        }

        #region ILogicComponent

        /// <summary>
        /// Nothing is done at game start; scheduling happens only from the pause handler.
        /// </summary>
        public override void OnGameStarted(bool isInitialSave) { }

        private void OnLevelUp(int level)
        {
            
        }

        #endregion // ILogicComponent
    }
}
