/*
 * Creates, tracks, rewards and saves visitor quests. GenerateRandomQuest picks the objective
 * count, kinds and goals from the visitor balance table and the player level, and it limits simple
 * exercises and simple equipment by what existing quests already ask for. GeneratePredefinedQuest
 * takes a given list of objectives instead. Both, like Deserialize, build a VisitorQuestLogic with
 * modifiers from the injected factory, inject it, and insert it at the top of the list. Static
 * character events move quests forward and refresh the presenter. Completion reports analytics,
 * and claiming hands out rewards and sends the visitor away.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DG.Tweening.Core;
using strange.extensions.injector.api;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.BalanceData.QuestsBalance;
using GalraLio.MyGym.Data.Estate;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Quests.Visitor;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Common.SkipLogic.Settings;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Rooms.Facade;
using GalraLio.MyGym.Logic.Rooms.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Trainers.Facade;
using GalraLio.MyGym.Presentation.Quests;
using GalraLio.MyGym.View;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

namespace GalraLio.MyGym.Logic.Quests.Visitor
{
	public class VisitorQuestsManager :
			BaseQuestManager<VisitorQuestLogic, VisitorQuestData>, IPersistent<VisitorQuestsSaveModel>
	{
		[Inject] public IInjectionBinder Binder { get; set; }

		[Inject] public RewardModifiersFactory<VisitorQuestLogic> VisitorRewardModifierFactory { get; set; }

		[Inject] public LogicTrainers LogicTrainers { get; set; }
		[Inject] public IPlayerProfileManager PlayerProfile { get; set; }
		[Inject] public IRoomManager RoomManager { get; set; }
		[Inject] public IPersonManager PersonManager { get; set; }
		[Inject] public IEquipmentManager EquipmentManager { get; set; }
		[Inject] public Facade.LogicQuests LogicQuests { get; set; }
		[Inject] public SaveRequested SaveRequested { get; set; }
		[Inject] public IAnalytics Analytics { get; set; }
		[Inject] public GameStarted GameStarted { get; set; }
		/// <summary>
		/// Most calls null-check this, but OnQuestCompleted, OnPostLoad, OnLoadSkipped and
		/// OnGameStarted call it directly, so it must be set before those run.
		/// </summary>
		public PresentationQuestsVisitor presenter { private get; set; }
		public Priority LoadPriority { get { return Priority.High; } }

		private ISkipSettings cachedRegenQuestSkipSettings;
		public ISkipSettings RegenQuestSkipSettings
		{
			// Built on the first read from the balance table, then the cached instance is returned
			// from then on.
			get { return cachedRegenQuestSkipSettings ?? (cachedRegenQuestSkipSettings = new BalanceDataSkipSettings(DataTables.instance.balanceData.Quests.VisitorQuests.regenQuestSkipSettings)); }
		}

		private readonly VisitorQuestBalance balance;

		#region Constructors

		public VisitorQuestsManager() : base()
		{
			// The balance section is read once here, so later changes to the data table are not
			// seen by this instance.
			balance = DataTables.instance.balanceData.Quests.VisitorQuests;

			// Static events keep a reference to these handlers until OnDestroy removes them, so
			// each subscription here needs a matching removal there.
			StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Event +=
				OnPersonBirthEvent;

			StaticEvent<CharacterDeathEvent.Delegate, int>.Event += OnPersonDeathEvent;

			StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>.Event +=
				OnCharacterEnteredRoomEvent;

			StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise,
					ExerciseInitiator, ExerciseFlags>.Event += OnCharacterFinishingExerciseEvent;
		}

		#endregion

		public override void Start ()
		{
			base.Start();
			GameStarted.AddListener(OnGameStarted);
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			StaticEvent<CharacterBirthEvent.Delegate, Person, bool, CharacterDestination>.Event -=
				OnPersonBirthEvent;

			StaticEvent<CharacterDeathEvent.Delegate, int>.Event -= OnPersonDeathEvent;

			StaticEvent<CharacterEnteredRoomEvent.Delegate, Person>.Event -=
				OnCharacterEnteredRoomEvent;

			StaticEvent<CharacterFinishingExerciseEvent.Delegate, Person, Equipment, Exercise,
					ExerciseInitiator, ExerciseFlags>.Event -= OnCharacterFinishingExerciseEvent;
		}

		public VisitorQuestLogic NewVisitorQuest(VisitorQuestData visitorQuestData)
		{
			VisitorQuestLogic quest;

			// The player's current level is used as levelAccess, which sets the objective count
			// and goal ranges.
			quest = GenerateRandomQuest(visitorQuestData, PlayerProfile.level);
			return quest;
		}

		/// <summary>
		/// After this, manager should not contain any reference to this quest.
		/// </summary>
		public void RemoveQuest(VisitorQuestLogic quest)
		{
			#region Лог
			int id = quest.VisitorId;
			#endregion

			// The save is requested after the base removal, so the saved state no longer holds the
			// quest.
			base.RemoveQuest(quest);
			SaveRequested.Dispatch(SaveType.OnThisFrame);

			presenter?.ScheduleUpdateView();
		}

		private void OnRemoveObjectives(VisitorQuestLogic quest)
		{
			#region Лог
			int id = quest.VisitorId;
			#endregion

			// Reached through RemoveObjectives_Callback, which InsertQuest sets. The quest stays
			// in the list with no objectives, and that state is saved and shown.
			quest.Objectives.Clear();
			SaveRequested.Dispatch(SaveType.OnThisFrame);
			presenter?.ScheduleUpdateView();
		}

		#region Q&A

		public VisitorQuestLogic GetVisitorQuest(int characterId)
		{
			// Returns the first quest with this visitor id, or null when none matches.
			VisitorQuestLogic result = quests.Find(quest => quest.VisitorId == characterId);

			return result;
		}

		public int CountQuestWithSimpleExercises()
		{
			int count = 0;
			foreach (VisitorQuestLogic quest in Quests)
			{
				if (quest.IsSimpleExcercises)
				{
					count++;
				}
			}

			return count;
		}

		public bool AvailableQuestWith_SimpleExeOnSimpleEquip()
		{
			foreach (VisitorQuestLogic quest in Quests)
			{
				if (quest.IsSimpleExcercises && quest.IsSimpleEquipment)
				{
					return true;
				}
			}
			return false;
		}
		private int GetEquipNotAssemblingCount(int equipId)
		{
			// Counts units of this equipment id in Club training rooms that are in any of the
			// eight listed states.
			int count = EquipmentManager.GetEquipmentsCount(
				equipId,
				EstateType.Subtype.Training,
				RoomType.Club,
				null,
				EquipmentState.Broken,
				EquipmentState.Idle,
				EquipmentState.Locked,
				EquipmentState.Repairing,
				EquipmentState.ShopMode,
				EquipmentState.Waiting,
				EquipmentState.Working,
				EquipmentState.WorkPending
			);

			return count;
		}

		private int GetVisitorsCountWantingThisEquip(int equipId)
		{
			int count = Quests.Count(q => q.HasUncompletedExerciseOnEquipment(equipId));

			return count;
		}

		private bool IsEquipmentRelevant(EstateType equip)
		{
			int equipNotAssemblingCount = GetEquipNotAssemblingCount(equip.id);
			int visitorsWantingThisEquip = GetVisitorsCountWantingThisEquip(equip.id);

			// This allows one extra visitor beyond the unit count. For example, with 2 units, 3
			// visitors wanting the equipment still count as relevant (3 > 3 is false), but 4 do
			// not.
			bool condition = visitorsWantingThisEquip > equipNotAssemblingCount + 1;
			bool relevant = !condition;

			return relevant;
		}

		#endregion

		public VisitorQuestLogic GenerateRandomQuest(VisitorQuestData visitorQuestData, int levelAccess)
		{
			// Simple exercises stay allowed while at most two quests already use them, so a third
			// existing one blocks them. Simple equipment is blocked once any quest pairs simple
			// exercises with simple equipment.
			bool allowSimpleExercises = CountQuestWithSimpleExercises() <= 2;

			// Если нет ни одного задания на простых тренажерах с простыми, разрешить ни
			bool allowSimpleEquipment = !AvailableQuestWith_SimpleExeOnSimpleEquip();
			// А если есть, запретить

			var rewardModifiers = VisitorRewardModifierFactory.CreateListFor(visitorQuestData);
			VisitorQuestLogic quest = new VisitorQuestLogic(visitorQuestData, rewardModifiers);
			// Fills the quest's injected members from the binder before it gets objectives or is
			// inserted.
			Binder.injector.Inject(quest, false);
			int objectiveCount = RandomObjectivesCount(levelAccess);

			// The sportsman roll needs both the chance and the start level. The quest flag also
			// needs the sport club room to be expanded at least once.
			bool becameSportsman = Random.value <= balance.sportsmanCreationChance &&
					PlayerProfile.level >= balance.sportsmanCreationStartLevel;

			quest.ShouldBecomeSportsman = becameSportsman &&
					RoomManager.Get<SportClubRoom>().ExpandLevel > 0;

			// One piece of equipment is requested per objective and indexed by i below. Only
			// exercise objectives use it.
			var equips = LogicQuests.exerciseEquipSelector.GetRandomEquipment(PlayerProfile.level,
					allowSimpleEquipment, IsEquipmentRelevant, objectiveCount);

			for (int i = 0; i < objectiveCount; ++i)
			{
				VisitorQuestObjectiveData objective = new VisitorQuestObjectiveData();

				// Choose exercise type
				int percent = Random.Range(1, 100);

				// Below the stats level, forcing 1 picks an exercise objective whenever
				// exerciseProbability is at least 1.
				if (levelAccess < balance.statsObjectiveFromLevel)
				{
					percent = 1;
				}

				if (percent <= balance.exerciseProbability)
				{
					objective.type = VisitorQuestType.Exercise;
					objective.exercise = LogicQuests.exerciseEquipSelector.GetRandomExercise(PlayerProfile.level, equips[i], allowSimpleExercises);
					objective.iterationsGoal = RandomExerciseIterations(levelAccess);
				}
				else
				{
					objective.type = VisitorQuestType.Stats;
					objective.exerciseType = LogicQuests.exerciseEquipSelector.GetRandomExerciseType(PlayerProfile.level);
					// The range is 1 up to, but not including, ceil(level × 0.2). At level 12 that
					// is 1..2, and RandomExerciseTypeIterations(12) gives 1..3, so the goal is
					// between 1 and 6. For levels 1 to 10 the bound is at most 2, so rnd is 1.
					int rnd = Random.Range(1, (int)Math.Ceiling(levelAccess * 0.2));
					objective.iterationsGoal = rnd * RandomExerciseTypeIterations(levelAccess);
				}

				quest.AddObjective(objective);
			}

			if (becameSportsman)
			{
				Debug.LogFormat("Visitor {0} will became a sportsmen!", visitorQuestData.visitorId);
			}

			// The index passed here does not matter, because the override always inserts at the
			// top and sets the objectives callback.
			InsertQuest(quest, 0);

			SaveRequested.Dispatch(SaveType.OnThisFrame);
			presenter?.ScheduleUpdateView();

			return quest;
		}

		public VisitorQuestLogic GeneratePredefinedQuest(VisitorQuestData visitorQuestData, List<VisitorQuestObjectiveData> objectives)
		{
			// Unlike GenerateRandomQuest, this does not check the simple exercise or equipment
			// limits, does not roll for a sportsman, and does not request a save itself.
			var rewardModifiers = VisitorRewardModifierFactory.CreateListFor(visitorQuestData);
			VisitorQuestLogic quest = new VisitorQuestLogic(visitorQuestData, rewardModifiers);
			Binder.injector.Inject(quest, false);
			int count = objectives.Count;

			for (int i = 0; i < count; ++i)
			{
				quest.AddObjective(objectives[i]);
			}

			InsertQuest(quest, 0);

			presenter?.ScheduleUpdateView();

			return quest;
		}
		private void OnCharacterFinishingExerciseEvent(Person person, Equipment equipment, Exercise exercise,
				ExerciseInitiator initiator, ExerciseFlags flags)
		{
			// Only visitors that have a quest advance. The equipment's upgrade level is passed
			// along with the finished exercise.
			if (person is PersonVisitor visitor)
			{
				visitor.visitorQuest?.CompleteStep(exercise, equipment.upgradeLevel);
			}
		}

		private int RandomObjectivesCount(int levelAccess)
		{
			// Levels up to max_1_objectiveToLevel always get one objective, and no random number
			// is drawn.
			if (levelAccess <= balance.max_1_objectiveToLevel)
			{
				return 1;
			}

			int rnd = UnityEngine.Random.Range(1, 100);

			int value = 1;

			// The thresholds add up. With thresholds of 50 and 30, a roll of 1–50 gives 1
			// objective, 51–80 gives 2, and 81–99 gives 3.
			if (rnd <= balance.objectiveCountPercentThreshold_1)
			{
				value = 1;
			}
			else if (rnd <= balance.objectiveCountPercentThreshold_1 + balance.objectiveCountPercentThreshold_2)
			{
				value = 2;
			}
			else
			{
				value = 3;
			}

			// This caps the count at 2 up to max_2_objectivesToLevel, after the roll.
			if (levelAccess <= balance.max_2_objectivesToLevel)
			{
				value = Mathf.Min(value, 2);
			}

			return value;
		}

		private int RandomExerciseTypeIterations(int levelAccess)
		{
			// At level 1, stats objectives ask for one iteration per unit.
			if (levelAccess == 1)
			{
				return 1;
			}
			return RandomExerciseIterations(levelAccess);
		}

		private int RandomExerciseIterations(int levelAccess)
		{
			int iterationLimit = 1;

			// The upper limit goes up in level bands: below 8 it is 1, 8–11 is 2, 12–18 is 3,
			// 19–24 is 4, 25–30 is 5, and 31 and above is 6.
			if (levelAccess >= 8 && levelAccess <= 11)
			{
				iterationLimit = 2;
			}
			else if (levelAccess >= 12 && levelAccess <= 18)
			{
				iterationLimit = 3;
			}
			else if (levelAccess >= 19 && levelAccess <= 24)
			{
				iterationLimit = 4;
			}
			else if (levelAccess >= 25 && levelAccess <= 30)
			{
				iterationLimit = 5;
			}
			else if (levelAccess >= 31)
			{
				iterationLimit = 6;
			}

			// The +1 makes the limit itself possible. At level 20 the limit is 4 and the result is
			// 1–4, while below level 8 it is always 1.
			var result = UnityEngine.Random.Range(1, iterationLimit + 1);
			return result;
		}

		private void OnPersonBirthEvent(Person person, bool restored, CharacterDestination spawnDestination)
		{
			// Characters restored from a save do not trigger a refresh here; OnPostLoad handles
			// that.
			if (!restored)
			{
				presenter?.ScheduleUpdateView();
			}
		}

		private void OnCharacterEnteredRoomEvent(Person person)
		{
			presenter?.ScheduleUpdateView();
		}

		private void OnPersonDeathEvent(int id)
		{
			presenter?.ScheduleUpdateView();
		}

		protected override void OnQuestTimeRunOut(BaseQuestLogic<VisitorQuestLogic, VisitorQuestData> quest)
		{
			// When time runs out, the quest is removed through RemoveQuest, which also saves and
			// refreshes the view.
			if (quest is VisitorQuestLogic visitorQuest)
			{
				RemoveQuest(visitorQuest);
			}
		}

		protected override void OnQuestCompleted(BaseQuestLogic<VisitorQuestLogic, VisitorQuestData> quest)
		{
			// The base handling runs first. After that, analytics reports both the base and the
			// maximum bonus amounts for coins and experience.
			base.OnQuestCompleted(quest);
			Debug.Log(">>> VisitorQuestsManager.OnQuestCompleted");

			presenter.ScheduleUpdateView();
			QuestRewards rewardItems = quest.Reward;

			var visitorQuest = (VisitorQuestLogic)quest;
			Analytics.GameEvent("VisitorQuestComplete",
					new GameEventParam("Level", PlayerProfile.level),
					new GameEventParam("Reward Coins amount", rewardItems.coins.BaseReward),
					new GameEventParam("Reward Coins amount bonus", rewardItems.coins.BonusMaxReward),
					new GameEventParam("Reward XP amount", rewardItems.experience.baseReward),
					new GameEventParam("Reward XP amount bonus", rewardItems.experience.bonusMaxReward),
					new GameEventParam("Reward Sportsmen", visitorQuest.ShouldBecomeSportsman ? "yes" : "no")
			);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		protected override void OnQuestClaimed(BaseQuestLogic<VisitorQuestLogic, VisitorQuestData> quest)
		{
			if (quest is VisitorQuestLogic visitorQuest)
			{
				// The person is looked up by visitor id and must exist, since Quit is called on it
				// below.
				Person person = PersonManager.GetPerson(visitorQuest.VisitorId);

				QuestRewards rewardItems = quest.Reward;

				List<Reward> rewards = new List<Reward>();

				// Currency rewards other than coins are still paid to a future sportsman. Each
				// paid reward uses the item's calculated total.
				foreach (var cqri in rewardItems.RewardItems.OfType<CurrencyQuestRewardItem>())
				{
					// Не выдавать монетки, если стал спортсменом (в пользу обменки на обувь)
					if (visitorQuest.ShouldBecomeSportsman && cqri.BaseReward.Type == CurrencyType.Coins)
					{
						continue;
					}

					// Выдали награду за задание
					var reward = new CurrencyReward(cqri.CalculateTotalReward(), new MoneyInfo("ClientQuest", "ClientQuest"), false);

					rewards.Add(reward);
				}

				// Опыт добавляется до визитора
				int totalExp = rewardItems.experience.baseReward + rewardItems.experience.bonusMaxReward;

				// Experience adds the base and the maximum bonus, so 20 plus 5 gives an ExpReward
				// of 25. A total of zero adds no reward.
				if (totalExp > 0)
				{
					rewards.Add(new ExpReward(totalExp));
				}

				// The claim signal goes out before the visitor quits, and the train signal after.
				// The rewards are given last, once the visitor has been sent away.
				StaticEvent<VisitorQuestClaimedRequest.Delegate, Person>.Send(person);

				person.Quit();

				StaticEvent<TrainVisitor.Delegate>.Send();

				Sound.instance.Claim(1.0f);

				if (rewards.Any())
				{
					Rewarder.GiveRewards(rewards.ToArray());
				}
			}

			// This runs for every quest, even one that is not a VisitorQuestLogic, and is followed
			// by a save.
			base.OnQuestClaimed(quest);
			SaveRequested.Dispatch(SaveType.OnThisFrame);
		}

		protected override void InsertQuest(VisitorQuestLogic quest, int index = 0)
		{
			base.InsertQuest(quest, 0);      // Always quests on top
			// Every path that inserts a quest sets this callback, so clearing objectives always
			// saves and refreshes.
			quest.RemoveObjectives_Callback = OnRemoveObjectives;
		}

		void IPersistent.InitDefaultData()
		{
		}

		bool IPersistent<VisitorQuestsSaveModel>.Deserialize(VisitorQuestsSaveModel persistentData)
		{
			if (persistentData.questsData != null)
			{
				foreach (var questData in persistentData.questsData)
				{
					// A record with no visitor and no timer is only logged; the quest is still
					// built and inserted.
					if (questData.visitorId == -1 && questData.timer == null)
					{
						Debug.LogError("VisitorQuestManager.IPersistent.Deserialize visitorId == -1 && timer == null");
					}

					// Objectives are matched to quests only by visitorId, so two quests sharing an
					// id would each get both sets of objectives.
					var objs = persistentData
							.questsObjectiveData
							.Where(objective => objective.visitorId == questData.visitorId)
							.Select(objective => objective.data);

					var models     = objs.ToArray();
					var rewardMods = VisitorRewardModifierFactory.CreateListFor(questData);
					// The loaded quest gets fresh modifiers from the factory and is injected the
					// same way as a newly made one.
					var quest      = new VisitorQuestLogic(questData, models, rewardMods);
					Binder.injector.Inject(quest, false);

					InsertQuest(quest, 0);
				}

				// Maintenance, не стоит считать что данные корректны здесь
				// =================================================================

				// Удалить записи с субмоделями, которых нет в моделях квестов
				persistentData.questsObjectiveData.RemoveAll(qo => persistentData.questsData.All(q => !(q.visitorId == qo.visitorId)));
			}
			else
			{
				// A missing quest list becomes empty, and loading still reports success.
				persistentData.questsData = new List<VisitorQuestData>();
			}

			return true;
		}

		VisitorQuestsSaveModel IPersistent<VisitorQuestsSaveModel>.Serialize()
		{
			var model = new VisitorQuestsSaveModel
			{
				questsData = new List<VisitorQuestData>(),
				questsObjectiveData = new List<VisitorQuestsSaveModel.VisitorQuestObjectiveDataWrapper>()
			};

			// Objectives are stored in one flat list, each tagged with its quest's visitorId so
			// Deserialize can group them again.
			foreach (var questLogic in Quests)
			{
				var visitorQuestData = questLogic.Serialize();
				model.questsData.Add(visitorQuestData);
				foreach (VisitorQuestObjectiveLogic objectiveLogic in questLogic.Objectives)
				{
					model.questsObjectiveData.Add(
						new VisitorQuestsSaveModel.VisitorQuestObjectiveDataWrapper(visitorQuestData.visitorId, objectiveLogic.GetData()));
				}
			}

			return model;
		}

		void IPersistent.OnPreLoad()
		{
		}

		void IPersistent.OnLoaded(bool success)
		{
			// A failed load drops any quests that were inserted partway through, so none of them
			// survive.
			if (!success)
			{
				quests.Clear();
			}
		}

		void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			// Each quest gets the time passed since the save before the view is refreshed.
			foreach (var quest in quests)
			{
				quest.OnPostLoad(timePassedSinceSave, loadTimeUTC);
			}

			presenter.ScheduleUpdateView();
		}

		void IPersistent.OnLoadSkipped()
		{
			presenter.ScheduleUpdateView();
		}

		private void OnGameStarted(bool isInitialSave)
		{
			presenter.ScheduleUpdateView();
		}
	}
}
