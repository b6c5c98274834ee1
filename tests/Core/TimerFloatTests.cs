using GalraLio.MyGym.Core.Timer;
using Newtonsoft.Json;
using Xunit;

namespace MyGym.Tests.Core
{
    // The timers of fruit trees, juice orders, room expansions and the wheel of fortune are saved
    // as their remaining time and rebuilt against the clock when the save is read.
    public class TimerFloatTests
    {
        [Fact]
        public void A_saved_timer_comes_back_with_its_remaining_time()
        {
            var timer = new TimerFloat(120f);
            timer.FastForward(30f);

            var loaded = JsonConvert.DeserializeObject<TimerFloat>(JsonConvert.SerializeObject(timer));

            Assert.Equal(120f, loaded.SecondsTotal);
            Assert.InRange(loaded.SecondsToFinish, 89f, 90f);
        }

        [Fact]
        public void Skipping_past_the_end_finishes_the_timer_without_going_negative()
        {
            var timer = new TimerFloat(60f);

            timer.FastForward(500f);

            Assert.Equal(0f, timer.SecondsToFinish);
            Assert.Equal(1f, timer.Ratio);
        }
    }
}
