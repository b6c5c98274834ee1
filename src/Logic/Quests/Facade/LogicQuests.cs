using System.Collections;
using System.Collections.Generic;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.DailyBonus;
using GalraLio.MyGym.Logic.Quests.DailyQuest;
using GalraLio.MyGym.Logic.Quests.Events;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logics;
using GalraLio.MyGym.Presentation.Facades;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Quests.Facade
{
    /// <summary>
    /// Owns the quest parts of the game: visitor quests, juice bar orders, daily tasks and the
    /// daily bonus. It drives their lifetime, hands them to the saver (they are persistent parts of
    /// this component) and ticks the timers of the quests that asked for time updates.
    /// </summary>
    public class LogicQuests : LogicComponent<PresentationQuests, LogicQuests>, IPersistentsProvider
    {
        private const float TimeUpdatePeriod = 1f;

        private readonly List<IBaseQuestLogicTime> timedQuests = new List<IBaseQuestLogicTime>();
        private Coroutine timeUpdateJob;

        [Inject] public IPlayerProfileManager PlayerProfile { get; set; }

        public VisitorQuestsManager visitorQuests { get; private set; }

        public JuiceQuestManager juiceQuests { get; private set; }

        public DailyQuestManager DailyQuests { get; private set; }

        public DailyBonusLogic DailyBonus { get; private set; }

        public ExerciseEquipSelector exerciseEquipSelector { get; } = new ExerciseEquipSelector();

        public IEnumerable<IPersistent> Persistents => new IPersistent[] { visitorQuests, juiceQuests, DailyQuests, DailyBonus };

        /// <summary>
        /// The parts are made as soon as this component is injected, so the presenter and the
        /// saver find them before the component is prepared. They subscribe to static events when
        /// made, so they are let go with the context even when this component is never prepared
        /// (a visited gym injects it but does not run it).
        /// </summary>
        [PostConstruct]
        public void CreateParts()
        {
            visitorQuests = new VisitorQuestsManager();
            juiceQuests = new JuiceQuestManager();
            DailyQuests = new DailyQuestManager();
            DailyBonus = new DailyBonusLogic();

            Binder.injector.Inject(visitorQuests, false);
            Binder.injector.Inject(juiceQuests, false);
            Binder.injector.Inject(DailyQuests, false);
            Binder.injector.Inject(DailyBonus, false);
            GameModeContextRemoved.AddOnce(CleanUp);
        }

        protected override void PreStart()
        {
            StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Event += OnSubscribeTimeUpdate;
            StaticEvent<UnSubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Event += OnUnSubscribeTimeUpdate;
        }

        protected override void Start()
        {
            exerciseEquipSelector.UpdateAvailability(PlayerProfile.level);

            visitorQuests.Start();
            juiceQuests.Start();
            DailyQuests.Start();
            DailyBonus.Start();

            timeUpdateJob = Coroutiner.StartCoroutine(TimeUpdateJob());
        }

        protected override void CleanUp()
        {
            if (timeUpdateJob != null)
                Coroutiner.StopCoroutine(timeUpdateJob);

            StaticEvent<SubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Event -= OnSubscribeTimeUpdate;
            StaticEvent<UnSubscribeTimeUpdate.Delegate, IBaseQuestLogicTime>.Event -= OnUnSubscribeTimeUpdate;
            timedQuests.Clear();

            visitorQuests.OnDestroy();
            juiceQuests.OnDestroy();
            DailyQuests.OnDestroy();
            DailyBonus.Destroy();
        }

        private void OnSubscribeTimeUpdate(IBaseQuestLogicTime quest)
        {
            if (!timedQuests.Contains(quest))
                timedQuests.Add(quest);
        }

        private void OnUnSubscribeTimeUpdate(IBaseQuestLogicTime quest)
        {
            timedQuests.Remove(quest);
        }

        /// <summary>
        /// Every second each subscribed quest checks whether its time has run out; a copy is
        /// walked because a quest that runs out unsubscribes itself.
        /// </summary>
        private IEnumerator TimeUpdateJob()
        {
            while (true)
            {
                yield return new WaitForSeconds(TimeUpdatePeriod);

                foreach (var quest in timedQuests.ToArray())
                    quest.UpdateTime();
            }
        }
    }
}
