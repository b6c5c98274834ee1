using System;
using System.Linq;
using MyGym.Tests.Start;
using UnifiedNotifications;
using UnityEngine;
using Xunit;

namespace MyGym.Tests.Meta
{
    // LogicNotifications has PresentationNotifications schedule the local reminders when
    // the app goes to the background (UnityEventsListener -> ApplicationPausedSignal) and clears
    // them when it comes back.
    [Collection(EngineCollection.Name)]
    public class NotificationTests
    {
        [Fact]
        public void Pausing_the_app_schedules_the_come_back_reminders_and_resuming_clears_them()
        {
            using (var game = new StartedGame())
            {
                Engine.SetApplicationPaused(true);

                // The balance's dailyActiveRemainderDays (1, 3, 7) give one reminder each.
                var reminders = UnifiedNotificationsService.ScheduledNotifications.Where(n => n.id == "DailyActive").ToList();
                Assert.Equal(new[] { 1, 3, 7 }, reminders.Select(n => (int) Math.Round((n.fireDate - DateTime.UtcNow).TotalDays)).OrderBy(d => d));
                Assert.Equal("Your gym", reminders[0].notification.title);
                Assert.Equal("Your visitors miss you! Come back to your gym.", reminders[0].notification.message);

                Engine.SetApplicationPaused(false);

                Assert.Empty(UnifiedNotificationsService.ScheduledNotifications);
            }
        }
    }
}
