/*
 * Finds analytics platform classes by reflection over every loaded assembly, builds each one with
 * this manager as its controller, binds it in the injector under its type name, and awaits its
 * initialization in turn. After that, each IAnalytics call is logged and raised as the matching
 * event, which this class exposes as an IAnalyticsPlatformController. The current level, stored by
 * SetCurrentLevel, and the game mode decide whether the detailed events pass through. InitAsync
 * has to run before platforms exist to receive anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Fabric.Crashlytics;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Analytics.Platforms;
using GalraLio.MyGym.Core.Network;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData;
using GalraLio.MyGym.Logic.Core;

namespace GalraLio.MyGym.Core.Analytics
{
    /// <summary>
    /// Manager for various analytics platforms.
    /// 
    /// Добавляем новые платформы путём расширения стандартной структуры папок Analytics.
    /// 
    /// Это позволит быстро добавлять новые платформы, и легко выключать ненужные.
    /// </summary>
    public sealed class AnalyticsManager : IAnalytics, IAnalyticsPlatformController
    {
        /// <summary>
        /// Exact parameter list a platform constructor must have: one IAnalyticsPlatformController,
        /// which receives this manager.
        /// </summary>
        private static readonly Type[] platformConstructorParameters =
            { typeof(IAnalyticsPlatformController) };

        [Inject("Global")] public ICoroutineProvider Coroutiner { get; set; }

        [Inject] public Game Game { get; set; }

        public event SetCurrentLevel onSetCurrentLevel;
        public event SetCustomerId onSetCustomerId;
        public event BusinessEvent onBusinessEvent;
        public event ProgressionEvent onProgressionEvent;
        public event GameEvent onGameEvent;
        public event GameEvent<double> onDoubleParameterGameEvent;
        public event GameEvent<int> onIntParameterGameEvent;
        public event GameEvent<long> onLongParameterGameEvent;
        public event GameEvent<string> onStringParameterGameEvent;
        public event MultiParameterGameEvent onMultiParameterGameEvent;
        public event SpendMoneyEvent onSpendMoneyEvent;
        public event AddMoneyEvent onAddMoneyEvent;
        public event TutorialStepEvent onTutorialStepEvent;
        public event TutorialStartEvent onTutorialStartEvent;
        public event TutorialFinishEvent onTutorialFinishEvent;
        public event SetInAppsCount onSetInAppsCountEvent;

        [Inject] public IInjectionBinder Binder { get; set; }
        [Inject] public Session Session { get; set; }

        /// <summary>
        /// Stays null until InitAsync runs, and each call to InitAsync replaces it with a new list.
        /// </summary>
        private List<IAnalyticsPlatform> platforms;

        /// <summary>
        /// Starts at 0 until SetCurrentLevel is called; IsDetailAnalyticsEnable compares it with
        /// the balance threshold.
        /// </summary>
        private int level;

        public async Task<bool> InitAsync()
        {
            var proxyType = typeof(IAnalyticsPlatform);

            platforms = new List<IAnalyticsPlatform>();

            // Assembly.GetTypes throws ReflectionTypeLoadException if some types in an assembly
            // cannot be loaded, and that exception ends initialization.
            IEnumerable<Type> types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(s => s.GetTypes());
            IEnumerator<Type> e = types.GetEnumerator();

            while (e.MoveNext())
            {
                var adapterType = e.Current;

                // Climbs the base-type chain until it finds a type that implements an interface
                // derived from IAnalyticsPlatform (other than IAnalyticsPlatform itself); if none
                // is found it walks past object to null. Because GetInterfaces includes inherited
                // interfaces, a type that qualifies stops on itself. For example, a class
                // implementing IFooPlatform : IAnalyticsPlatform is kept, but a class implementing
                // only IAnalyticsPlatform ends at null and is skipped.
                while (adapterType != null && (adapterType == typeof(object) ||
                                               !adapterType.GetInterfaces().Any(p =>
                                                   p != proxyType && proxyType.IsAssignableFrom(p))))
                {
                    adapterType = adapterType.BaseType;
                }


                // The IsAbstract check also drops interfaces and abstract classes that get through
                // the walk, since an interface reports itself as abstract.
                if (adapterType == null ||
                    !proxyType.IsAssignableFrom(adapterType) ||
                    adapterType.IsAbstract)
                {
                    continue;
                }

                // A qualifying class without the single-controller constructor makes InitAsync
                // throw. Platforms created before that point stay bound and stay in the list.
                var constructor = adapterType.GetConstructor(platformConstructorParameters);

                if (constructor == null)
                {
                    throw new Exception("platform constructor null exeption");
                }

                // Passing this gives the platform the controller whose events it can subscribe to.
                var inst = constructor.Invoke(new[] {this});
                Binder.Bind(proxyType).ToValue(inst).Named(adapterType.Name);

                var plat = inst as IAnalyticsPlatform;
                // Platforms are initialized one after another in discovery order, and each one is
                // awaited before the next type is examined.
                await plat.InitAsync();
                // The platform is added to the list whether its init succeeded or not.
                platforms.Add(plat);
            }


            // Returns true whenever the scan finishes; failures come out as exceptions rather than
            // false.
            return true;
        }

        /// <summary>
        /// Does nothing when there are no subscribers. OnLoginSuccess also calls this with the
        /// profile id.
        /// </summary>
        public void SetCustomerId(string id)
        {
            if (onSetCustomerId != null)
            {
                onSetCustomerId(id);
            }
        }
        
        void IAnalytics.SetCurrentLevel(int level)
        {
            // Saved before the event is raised, so the detailed-analytics gate sees the new level
            // even if a subscriber calls back into this manager.
            this.level = level;
            
            if (onSetCurrentLevel != null)
            {
                onSetCurrentLevel(level);
            }
        }

        void IAnalytics.SetInAppsCount(int count)
        {
            if (onSetInAppsCountEvent != null)
            {
                onSetInAppsCountEvent(count);
            }
        }

        void IAnalytics.BusinessEvent(string currency, decimal amount, MoneyInfo info, string cartType,
            string receiptInApp, string transactionId)
        {
            // The amount, money info and cart type are logged, but the receipt and transaction id
            // are not.
            LogEvent("Business Event", "fuchsia",
                $"Currency: {currency}, Amount: {amount}, Money info: {info}, Cart Type: {cartType}.");

            if (onBusinessEvent != null)
            {
                onBusinessEvent(currency, amount, info, cartType, receiptInApp, transactionId);
            }
        }

        void IAnalytics.ProgressionEvent(int newLevel)
        {
            LogEvent("Progression Event", "cyan", $"Level: {newLevel}");

            if (onProgressionEvent != null)
            {
                onProgressionEvent(newLevel);
            }
        }

        void IAnalytics.GameEvent(string eventName)
        {
            LogEvent("Game Event", "cyan", eventName);

            if (onGameEvent != null)
            {
                onGameEvent(eventName);
            }
        }

        void IAnalytics.GameEvent(string eventName, string paramName, double value)
        {
            LogEvent("Game Event", "cyan", $"{eventName}: {paramName} = {value}");

            if (onDoubleParameterGameEvent != null)
            {
                onDoubleParameterGameEvent(eventName, paramName, value);
            }
        }

        void IAnalytics.GameEvent(string eventName, string paramName, int value)
        {
            LogEvent("Game Event", "cyan", $"{eventName}: {paramName} = {value}");

            if (onIntParameterGameEvent != null)
            {
                onIntParameterGameEvent(eventName, paramName, value);
            }
        }

        void IAnalytics.GameEvent(string eventName, string paramName, long value)
        {
            LogEvent("Game Event", "cyan", $"{eventName}: {paramName} = {value}");

            if (onLongParameterGameEvent != null)
            {
                onLongParameterGameEvent(eventName, paramName, value);
            }
        }

        void IAnalytics.GameEvent(string eventName, string paramName, string value)
        {
            LogEvent("Game Event", "cyan", $"{eventName}: {paramName} = {value}");

            if (onStringParameterGameEvent != null)
            {
                onStringParameterGameEvent(eventName, paramName, value);
            }
        }

        void IAnalytics.GameEvent(string eventName, params GameEventParam[] parameters)
        {
            // Each parameter's ToString output is joined with "; ".
            LogEvent("Game Event", "cyan", $"{eventName}: {string.Join("; ", parameters)}");

            if (onMultiParameterGameEvent != null)
            {
                onMultiParameterGameEvent(eventName, parameters);
            }
        }

        void IAnalytics.DetailedGameEvent(string eventName, string paramName, string value)
        {
            // While the gate is closed, detailed events are dropped entirely, with no log line and
            // no event.
            if (!IsDetailAnalyticsEnable())
            {
                return;
            }

            // A null parameter name sends the event without parameters, so any value is ignored. A
            // null value with a name becomes an empty string, so string-parameter subscribers
            // never receive null from this path.
            if (paramName == null)
            {
                ((IAnalytics) this).GameEvent(eventName);
            }
            else
            {
                ((IAnalytics) this).GameEvent(eventName, paramName, value ?? string.Empty);
            }
        }

        void IAnalytics.DetailedGameEvent(string eventName, params GameEventParam[] parameters)
        {
            if (!IsDetailAnalyticsEnable())
            {
                return;
            }

            ((IAnalytics) this).GameEvent(eventName, parameters);
        }

        void IAnalytics.SpendMoneyEvent(string currency, int amount, MoneyInfo info)
        {
            // A spend is neither logged nor raised when info is null or reports itself invalid,
            // and the same rule holds for AddMoneyEvent.
            if (info != null && info.IsValid)
            {
                LogEvent("Spend Money", "cyan",
                    $"{currency}, {amount}, {info}");

                if (onSpendMoneyEvent != null)
                {
                    onSpendMoneyEvent(currency, amount, info);
                }
            }
        }

        /// <summary>
        /// isInApp only goes to subscribers; it is not part of the logged text.
        /// </summary>
        void IAnalytics.AddMoneyEvent(string currency, int amount, MoneyInfo info, bool isInApp)
        {
            if (info != null && info.IsValid)
            {
                LogEvent("Add Money", "cyan", $"{currency}, {amount}, {info}");

                if (onAddMoneyEvent != null)
                {
                    onAddMoneyEvent(currency, amount, info, isInApp);
                }
            }
        }

        void IAnalytics.TutorialStepEvent(int step)
        {
            LogEvent("Tutorial Step", "cyan", $"{step}");

            if (onTutorialStepEvent != null)
            {
                onTutorialStepEvent(step);
            }
        }

        void IAnalytics.TutorialStartEvent()
        {
            LogEvent("Tutorial Start", "cyan", string.Empty);

            if (onTutorialStartEvent != null)
            {
                onTutorialStartEvent();
            }
        }

        void IAnalytics.TutorialFinishEvent()
        {
            LogEvent("Tutorial Finish", "cyan", string.Empty);

            if (onTutorialFinishEvent != null)
            {
                onTutorialFinishEvent();
            }
        }

        public void LogEvent(string eventType, string color, string text)
        {
        }

        private bool IsDetailAnalyticsEnable()
        {
            // Reads the threshold from the global balance tables, so those must be loaded before
            // any detailed event is sent.
            TutorialBalance tutorialBalance = DataTables.instance.balanceData.Tutorial;
            // Detailed analytics stay on up to and including the threshold level. With a threshold
            // of 5, level 5 passes and level 6 is blocked.
            if (level > tutorialBalance.levelForDetailAnalytics)
            {
                return false;
            }

            // Even at a low enough level, detailed events pass only while the game is in its main
            // mode.
            if (!Game.IsInMainMode)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the profile id both as the analytics customer id, raised to platforms through
        /// SetCustomerId, and as the Crashlytics user identifier.
        /// </summary>
        private void OnLoginSuccess(LoginData loginData)
        {
            SetCustomerId(loginData.profileId);
            Crashlytics.SetUserIdentifier(loginData.profileId);
        }
    }
}
