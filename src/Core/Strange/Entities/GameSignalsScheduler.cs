/*
 * Overrides the coroutine provider injection to use the unnamed binding instead of the one named
 * Global.
 */
using strange.extensions.context.api;

namespace GalraLio.MyGym.Core.Strange.Entities
{
    public class GameSignalsScheduler : SignalScheduler
    {
        [Inject]
        public override ICoroutineProvider Coroutiner { get; set; }
    }
}
