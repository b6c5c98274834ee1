/*
 * Base for routers that turn game signals into analytics calls. After injection, Init lets the
 * subclass subscribe and then ties Dispose to the game-mode-removed signal, so the listeners are
 * detached when that context goes away.
 */
using GalraLio.MyGym.Core.Strange;

namespace GalraLio.MyGym.Core.Analytics.EventRouters
{
    public abstract class AnalyticEventsRouter
    {
        [Inject] public IAnalytics Analytics { get; set; }
        [Inject] public GameModeContextRemoved GameModeContextRemoved { get; set; }

        [PostConstruct]
        public void Init()
        {
            Subscribe();
            GameModeContextRemoved.AddListener(Dispose);
        }

        private void Dispose()
        {
            GameModeContextRemoved?.RemoveListener(Dispose); 
            Unsubscribe();
        }
        
        protected abstract void Subscribe();
        protected abstract void Unsubscribe();
    }
}
