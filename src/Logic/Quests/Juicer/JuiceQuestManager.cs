/*
 * Manages juice-bar quests for juicer visitors: it builds quests with random juice objectives
 * scaled by player level, tracks which juicer's quest is selected, completes that quest by
 * charging the order cost and starting the juicer's drink, and pays rewards when a quest is
 * claimed. Selection flows from the static SetSelectionEvent through OnSetSelectionEvent into
 * lastSelectedQuest, which TryCompleteSelectedQuest then acts on, so a juicer must be selected
 * before completion can work. Creating or removing a quest dispatches a save for the current
 * frame. Saving flattens every quest's objectives into one list tagged with the juicer id, and
 * loading reattaches them by matching that id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Quests.Juicer;
using GalraLio.MyGym.Logic.Achievements;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.JuiceBar.Facade;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.PlayerProfile;
using GalraLio.MyGym.Logic.Quests.Base;
using GalraLio.MyGym.Logic.Quests.Visitor;
using GalraLio.MyGym.Logic.Rewards;
using GalraLio.MyGym.Logic.Rewards.Types;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Logic.Tutorial;
using GalraLio.MyGym.Presentation.Quests;
using GalraLio.MyGym.Core.Strange.Signals;

namespace GalraLio.MyGym.Logic.Quests.Juicer
{
	public class JuiceQuestManager : BaseQuestManager<JuiceQuestLogic, JuiceQuestData>, IPersistent<JuiceQuestsSaveModel>
	{
		/// <summary>
		/// Starting capacity for the quest list created when a save holds no quest data.
		/// </summary>
		protected static readonly int initialQuestsCapacity = 8;

		public event Action onQuestClaimed;

		[Inject]
		public RewardModifiersFactory<JuiceQuestLogic> RewardModifiersFactory { get; set; }

		[Inject]
		public LogicTutorial LogicTutorial { get; set; }

		[Inject]
		public LogicJuiceBar LogicJuiceBar { get; set; }

		[Inject]
		public IPersonManager PersonManager { get; set; }

		[Inject]
		public IPlayerProfileManager PlayerProfile { get; set; }

		[Inject]
		public SaveRequested SaveRequested { get; set; }

		[Inject]
		public IAnalytics Analytics { get; set; }

		[Inject]
		public strange.extensions.injector.api.IInjectionBinder Binder { get; set; }

		/// <summary>
		/// Must be set before any juicer is selected or an order is unaffordable, because both
		/// paths call it without a null check.
		/// </summary>
		public PresentationQuestsJuicer presenter { private get; set; }

		/// <summary>
		/// Reassigned on every selection event for a juicer, including deselection, and set to null
		/// when that juicer has no quest.
		/// </summary>
		private JuiceQuestLogic lastSelectedQuest;

		public Priority LoadPriority => Priority.High;

		public JuiceQuestManager()
		{
			// Subscribed for the manager's lifetime; OnDestroy removes the handler so the static
			// event stops calling into a destroyed manager.
			StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event += OnSetSelectionEvent;
		}

		public override void OnDestroy()
		{
			base.OnDestroy();

			StaticEvent<SetSelectionEvent.Delegate, Person, bool, bool>.Event -= OnSetSelectionEvent;
		}

		private void OnSetSelectionEvent(Person person, bool selected, bool focus)
		{
			if (person is PersonJuicer)
			{
				// Looks the quest up by the juicer's person id, which quests store as JuicerId.
				lastSelectedQuest = GetQuest(person.id);
				if (lastSelectedQuest != null)
				{
					presenter.UpdateOrder(lastSelectedQuest);
				}
			}
		}

		/// <summary>
		/// Sums the amount of one juice still owed by quests whose juicer exists, is not new and
		/// has not started drinking; for example, active quests asking 1 and 2 of the same juice
		/// give 3.
		/// </summary>
		public int CountJuiceInQuests(StorableType juiceId)
		{
			var total = 0;

			foreach (var quest in Quests)
			{
				var person = PersonManager.GetPerson(quest.JuicerId) as PersonJuicer;
				if (person != null && !quest.IsNew && !person.drinkStarted)
				{
					total += quest.CountJuiceInObjectives(juiceId);
				}
			}

			return total;
		}

		public bool TryCompleteSelectedQuest()
		{
			if (lastSelectedQuest != null)
			{
				if (lastSelectedQuest.Completed)
				{
					Debug.LogError("TryCompleteSelectedQuest : quest already completed");
					return false;
				}

				// During a tutorial the order is fulfilled even when the player cannot afford it,
				// and no money is taken.
				var tutorialRunning = LogicTutorial.IsAnyTutorialRunning;

				Cost cost = lastSelectedQuest.Order;

				if (PlayerProfile.CanSpend(cost.ToItemPrice()) || tutorialRunning)
				{
					PersonJuicer person = PersonManager.GetPerson(lastSelectedQuest.JuicerId) as PersonJuicer;

					if (person != null)
					{
						var exerciseId = lastSelectedQuest.ExerciseId;

						if (DataTables.instance.exercises.TryGetValue(exerciseId, out var exercise))
						{
							// Money is spent only after Drink succeeds, so a refused drink costs
							// the player nothing.
							var success = person.Drink(exercise, lastSelectedQuest.DrinkSeconds);

							if (success)
							{
								if (!tutorialRunning)
								{
									PlayerProfile.SpendMoney(cost.ToItemPrice(), new MoneyInfo(string.Empty, string.Empty));
								}
								lastSelectedQuest.CompleteAllObjectives();
								return true;
							}
							else
							{
								Debug.LogWarning("JuiceQuestManager : juicer can't drink");
							}
						}
						else
						{
							Debug.LogErrorFormat("JuiceQuestManager : Cannot find drinking exercise with id: {0}", exerciseId);
						}
					}
					else
					{
						Debug.LogError("TryCompleteSelectedQuest wrong juicer ID");
					}
				}
				else
				{
					// An unaffordable order is passed to the presenter to offer buying the
					// shortage; the method still returns false.
					presenter.BuyShortageOfJuices(lastSelectedQuest);
				}
			}
			else
			{
				Debug.LogError("TryCompleteSelectedQuest lastSelectedQuest == null");
			}

			return false;
		}

		/// <summary>
		/// Pays one currency reward per currency reward item plus the base experience reward,
		/// announces completion and analytics, then removes the quest (which saves), clears the
		/// juicer's quest and finally notifies onQuestClaimed listeners.
		/// </summary>
		protected override void OnQuestClaimed(BaseQuestLogic<JuiceQuestLogic, JuiceQuestData> quest)
		{
			var rewards = quest.Reward;
			var juiceQuestLogic = quest as JuiceQuestLogic;

			var rewardsList = new List<Reward>();

			foreach (var reward in rewards.RewardItems.OfType<CurrencyQuestRewardItem>())
			{
				rewardsList.Add(new CurrencyReward(reward.CalculateTotalReward(), new MoneyInfo("ClientQuest", "ClientQuest")));
			}

			rewardsList.Add(new ExpReward(rewards.experience.baseReward));

			if (rewardsList.Any())
			{
				Rewarder.GiveRewards(rewardsList.ToArray());
			}

			StaticEvent<CompleteJuiceQuest.Delegate>.Send();

			Analytics.GameEvent("Juicer Quest",
				new GameEventParam("Level", PlayerProfile.level),
				new GameEventParam("Reward Coins amount", rewards.coins),
				new GameEventParam("Reward XP amount", rewards.experience));

			// Binds to this class's RemoveQuest overload because the argument is typed
			// JuiceQuestLogic, so a save is dispatched.
			RemoveQuest(juiceQuestLogic);

			var person = PersonManager.GetPerson(juiceQuestLogic.JuicerId) as PersonJuicer;

			if (person != null)
			{
				person.RemoveQuest();
			}

			if (onQuestClaimed != null)
			{
				onQuestClaimed();
			}
		}

		/// <summary>
		/// Player level caps the number of juice objectives: up to 10 gives 1, up to 15 gives 2, up
		/// to 20 gives 3, above gives 4; at level 12 Random.Range(1, 3) picks 1 or 2, since the
		/// integer upper bound is exclusive.
		/// </summary>
		public JuiceQuestLogic NewQuest(JuiceQuestData juiceQuestData)
		{
			var maxNumberOfObjectives = 0;

			if (PlayerProfile.level <= 10)
			{
				maxNumberOfObjectives = 1;
			}
			else if (PlayerProfile.level <= 15)
			{
				maxNumberOfObjectives = 2;
			}
			else if (PlayerProfile.level <= 20)
			{
				maxNumberOfObjectives = 3;
			}
			else
			{
				maxNumberOfObjectives = 4;
			}

			var juices = LogicJuiceBar.GetRandomJuices(UnityEngine.Random.Range(1, maxNumberOfObjectives + 1));

			IQuestRewardModifier<JuiceQuestLogic>[] rewardModifiers = RewardModifiersFactory.CreateListFor(juiceQuestData);

			// The quest receives an affordability check and this manager's RemoveQuest as its
			// removal callback, and is injected before objectives are added.
			var quest = new JuiceQuestLogic(juiceQuestData, (cost, _) => PlayerProfile.CanSpend(cost.ToItemPrice()), RemoveQuest, rewardModifiers);

			Binder.injector.Inject(quest);

			foreach (var juice in juices)
			{
				var data = new JuiceQuestObjectiveData
				{
					amount = UnityEngine.Random.Range(1, 2),
					juiceId = juice
				};

				quest.AddObjective(data);
			}

			// New quests go to the front of the list.
			InsertQuest(quest, 0);

			SaveRequested.Dispatch(SaveType.OnThisFrame);

			return quest;
		}

        /// <summary>
        /// Hides the base method with new, so only calls made through this class's type also
        /// dispatch the save.
        /// </summary>
        public new void RemoveQuest(JuiceQuestLogic quest)
        {
            base.RemoveQuest(quest);

            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

		public JuiceQuestLogic GetQuest(int juicerId)
		{
			// Returns the first quest for the juicer, or null when there is none.
			return quests.Find(quest => quest != null && quest.JuicerId == juicerId);
		}

		/// <summary>
		/// Converts the resources the player lacks for the order into an extra-bucks price, spends
		/// that, and grants the missing resources; if the spend fails nothing is granted and false
		/// is returned.
		/// </summary>
		public bool BuyShortageOfJuices(JuiceQuestLogic quest)
		{
			Cost cost = quest.Order;

			ItemPrice priceShortage = PlayerProfile.GetPriceShortage(cost.ToItemPrice());
			Cost extraBucksPrice = Storage.GetExtraBucksPrice(priceShortage, null, true);

			if (PlayerProfile.SpendMoney(extraBucksPrice.ToItemPrice(), new MoneyInfo(string.Empty, string.Empty)))
			{
				PlayerProfile.AddPriceAsReward(priceShortage, new MoneyInfo(string.Empty, string.Empty), true);

				return true;
			}

			return false;
		}

		#region IPersistent

		void IPersistent.InitDefaultData()
		{
			
		}

		/// <summary>
		/// Rebuilds each saved quest with the objectives whose wrapper carries the same juicer id,
		/// injects it and inserts it at the front.
		/// </summary>
		bool IPersistent<JuiceQuestsSaveModel>.Deserialize(JuiceQuestsSaveModel persistentData)
		{
			if (persistentData.questsData != null)
			{
				foreach (var questData in persistentData.questsData)
				{
					// Only logged; the quest is still rebuilt.
					if (questData.juicerId == -1 && questData.timer == null)
					{
						Debug.LogError("JuiceQuestManager.IPersistent.Deserialize juicerId == -1 && timer == null");
					}

					var objectives = persistentData.questsObjectiveData
                        .Where(objective => objective.juicerId == questData.juicerId)
                        .Select(objective => objective.data)
                        .ToArray();

					var rewardModifiers = RewardModifiersFactory.CreateListFor(questData);

					var quest = new JuiceQuestLogic(questData, objectives, (cost, _) => PlayerProfile.CanSpend(cost.ToItemPrice()), RemoveQuest, rewardModifiers);
					Binder.injector.Inject(quest);

					InsertQuest(quest, 0);
				}

				// Drops objective records whose juicer id matches no saved quest, after all quests
				// have been built.
				persistentData.questsObjectiveData.RemoveAll(qo => !persistentData.questsData.Any(q => q.juicerId == qo.juicerId));
			}
			else
			{
				// A save without quest data gets an empty list, and loading still reports success.
				persistentData.questsData = new List<JuiceQuestData>(initialQuestsCapacity);
			}

			return true;
		}

		/// <summary>
		/// Tags each objective with its quest's juicer id, the key Deserialize uses to reattach it.
		/// </summary>
		JuiceQuestsSaveModel IPersistent<JuiceQuestsSaveModel>.Serialize()
		{
			var saveData = new JuiceQuestsSaveModel
			{
                questsData = new List<JuiceQuestData>(), 
                questsObjectiveData = new List<JuiceQuestsSaveModel.JuiceQuestObjectiveDataWrapper>()
            };

			foreach (var quest in Quests)
			{
				var questData = quest.Serialize();

				saveData.questsData.Add(questData);

				foreach (var objective in quest.Objectives)
                {
                    saveData.questsObjectiveData.Add(new JuiceQuestsSaveModel.JuiceQuestObjectiveDataWrapper(questData.juicerId, objective.GetData()));
                }
			}

			return saveData;
		}

		void IPersistent.OnPreLoad()
		{
			
		}

		/// <summary>
		/// A failed load discards any quests already inserted.
		/// </summary>
		void IPersistent.OnLoaded(bool success)
		{
			if (!success)
			{
				quests.Clear();
			}
		}

		void IPersistent.OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			// Forwards the time elapsed since the save to every quest so each can catch up.
			foreach (var quest in quests)
			{
				quest.OnPostLoad(timePassedSinceSave, loadTimeUTC);
			}
		}

		void IPersistent.OnLoadSkipped()
		{
			
		}

		#endregion
	}
}
