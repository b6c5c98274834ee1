/*
 * Implements the player profile facade on top of a ProfileSaveModel, which holds the level,
 * experience, fit points, the Facebook flag and advertisement data. Property setters write into
 * that model. When a value actually changes, they dispatch the matching injected signal and raise
 * PropertyChanged. Price queries read balances from the injected wallet and storage without
 * changing them. Granting, spending and purchasing are virtual stubs for subclasses to override.
 * On load, the persistence hooks replace or reset the model, and then OnPostLoad or OnLoadSkipped
 * broadcasts the current values so that listeners can resync.
 */
using GalraLio.MyGym.Core.Analytics;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Facades.Interfaces;
using GalraLio.MyGym.Presentation.Facades.Interfaces.PlayerProfile;
using System.Threading.Tasks;
using System.Collections.Generic;
using System;
using System.ComponentModel;
using System.Linq;
using GalraLio.MyGym.Data.PlayerProfile;
using GalraLio.MyGym.Logic.Currencies;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.PlayerProfile.Events;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.Utils;

namespace GalraLio.MyGym.Logic.PlayerProfile.Facade
{
	public delegate void PlayerProfileUpdatedEvent();

	public abstract class LogicPlayerProfileBase :
		LogicComponent<IPresentationPlayerProfile, ILogicPlayerProfile>,
		ILogicPlayerProfile,
		Logic.Serialization.IPersistent<Core.Saves.Data.Components.ProfileSaveModel>,
		INotifyPropertyChanged
	{
		/// <summary>
		/// NonSerialized keeps these subscriber lists out of any formatter that honours the
		/// attribute, so saved state never carries delegates.
		/// </summary>
		[NonSerialized] private PostLoadEvent _onPostLoadEvent;

		[NonSerialized] private PlayerProfileUpdatedEvent _onPlayerProfileUpdatedEvent;

		[NonSerialized] private NotEnoughMoneyEvent _onNotEnoughMoneyEvent;

		[NonSerialized] private StorageIsFullEvent _onStorageIsFullEvent;

		public event PropertyChangedEventHandler PropertyChanged;

		private MyGym.Core.Strange.Signals.LevelUpSignal _levelUpSignal;
		private MyGym.Core.Strange.Signals.LevelLoaded _levelLoaded;
		private MyGym.Core.Strange.Signals.FitPointsUpdated _fitPointsUpdated;
		private MyGym.Core.Strange.Signals.ExperienceChanged _experienceChanged;
		private Player.Wallet.IWallet _wallet;
		private Storables.IStorage _storage;

		/// <summary>
		/// Each injected setter skips equal values, so reassigning the same instance raises no
		/// PropertyChanged.
		/// </summary>
		[Inject]
		public MyGym.Core.Strange.Signals.LevelUpSignal LevelUpSignal
		{
			get => _levelUpSignal;
			set
			{
				if (Equals(_levelUpSignal, value))
				{
					return;
				}

				_levelUpSignal = value;
				OnPropertyChanged(nameof(LevelUpSignal));
			}
		}

		[Inject]
		public MyGym.Core.Strange.Signals.LevelLoaded LevelLoaded
		{
			get => _levelLoaded;
			set
			{
				if (Equals(_levelLoaded, value))
				{
					return;
				}

				_levelLoaded = value;
				OnPropertyChanged(nameof(LevelLoaded));
			}
		}

		[Inject]
		public MyGym.Core.Strange.Signals.FitPointsUpdated FitPointsUpdated
		{
			get => _fitPointsUpdated;
			set
			{
				if (Equals(_fitPointsUpdated, value))
				{
					return;
				}

				_fitPointsUpdated = value;
				OnPropertyChanged(nameof(FitPointsUpdated));
			}
		}

		[Inject]
		public MyGym.Core.Strange.Signals.ExperienceChanged ExperienceChanged
		{
			get => _experienceChanged;
			set
			{
				if (Equals(_experienceChanged, value))
				{
					return;
				}

				_experienceChanged = value;
				OnPropertyChanged(nameof(ExperienceChanged));
			}
		}

		[Inject]
		public Player.Wallet.IWallet Wallet
		{
			get => _wallet;
			set
			{
				if (Equals(_wallet, value))
				{
					return;
				}

				_wallet = value;
				OnPropertyChanged(nameof(Wallet));
			}
		}

		[Inject]
		public Storables.IStorage Storage
		{
			get => _storage;
			set
			{
				if (Equals(_storage, value))
				{
					return;
				}

				_storage = value;
				OnPropertyChanged(nameof(Storage));
			}
		}

		public event PostLoadEvent onPostLoadEvent
		{
			add => _onPostLoadEvent += value;
			remove => _onPostLoadEvent -= value;
		}

		public event PlayerProfileUpdatedEvent onPlayerProfileUpdatedEvent
		{
			add => _onPlayerProfileUpdatedEvent += value;
			remove => _onPlayerProfileUpdatedEvent -= value;
		}

		public event NotEnoughMoneyEvent onNotEnoughMoneyEvent
		{
			add => _onNotEnoughMoneyEvent += value;
			remove => _onNotEnoughMoneyEvent -= value;
		}

		public event StorageIsFullEvent onStorageIsFullEvent
		{
			add => _onStorageIsFullEvent += value;
			remove => _onStorageIsFullEvent -= value;
		}

		#region Data Input Output

		public int level
		{
			// Reads as 0 while the model or its data is null, so level can be queried before
			// PreStart.
			get => persistentData?.data?.level ?? 0;
			protected set
			{
				if (level == value)
				{
					return;
				}

				persistentData.data.level = value;
				// LevelUpSignal carries the new level and fires only on a real change, because the
				// early return above filters equal values.
				LevelUpSignal.Dispatch(value);

				OnPropertyChanged(nameof(level));
			}
		}

		public virtual Cost levelUpReward => null;

		public int experience
		{
			get => persistentData?.data.experience ?? 0;
			protected set
			{
				if (experience == value)
				{
					return;
				}

				// The signal gets both the new total and the gain: for example, going from 120 to
				// 150 dispatches (150, 30), and a decrease gives a negative difference.
				var dif = value - persistentData.data.experience;
				persistentData.data.experience = value;
				ExperienceChanged.Dispatch(value, dif);

				OnPropertyChanged(nameof(experience));
			}
		}

		private ExperienceLevels _expLevels;
		public ExperienceLevels expLevels => _expLevels;

		public int fitPoints
		{
			get => persistentData.data.fitPoints;
			protected set
			{
				if (fitPoints == value)
				{
					return;
				}

				persistentData.data.fitPoints = value;

				FitPointsUpdated.Dispatch(value);

				OnPropertyChanged(nameof(fitPoints));
			}
		}

		/// <summary>
		/// Always reports false and ignores writes unless a subclass overrides it.
		/// </summary>
		public virtual bool alreadyRateUs { get => false; set { } }

		public bool wasFBConnected
		{
			get => persistentData.data.wasConnectToFacebook;
			set
			{
				if (wasFBConnected == value)
				{
					return;
				}

				persistentData.data.wasConnectToFacebook = value;

				OnPropertyChanged(nameof(wasFBConnected));
			}
		}

		public MyGym.Core.Advertisements.AdvertisementsData adverticementsData => persistentData.adverticementsData;

		Logic.Serialization.Priority Logic.Serialization.IPersistent.LoadPriority => Serialization.Priority.Simple;

		/// <summary>
		/// Created eagerly, so the getters and PreStart can reach the model before any save has
		/// been deserialized.
		/// </summary>
		private Core.Saves.Data.Components.ProfileSaveModel _persistentData = new Core.Saves.Data.Components.ProfileSaveModel();
		protected Core.Saves.Data.Components.ProfileSaveModel persistentData
		{
			get => _persistentData;
			set
			{
				if (Equals(_persistentData, value))
				{
					return;
				}

				_persistentData = value;

				// Every profile property reads through this model, so replacing it raises a change
				// for each of them, not only for persistentData itself.
				OnPropertyChanged(nameof(level));
				OnPropertyChanged(nameof(experience));
				OnPropertyChanged(nameof(fitPoints));
				OnPropertyChanged(nameof(wasFBConnected));
				OnPropertyChanged(nameof(adverticementsData));
				OnPropertyChanged(nameof(persistentData));
			}
		}

		#endregion

		protected override void PreStart()
		{
			// Builds the level thresholds from the shared experience table and resets the profile
			// data; the static StorageIsFull subscription made here is removed in CleanUp.
			_expLevels = new ExperienceLevels(DataTables.instance.experienceLevels);
			
			persistentData.data = new PlayerProfileData();

			MyGym.Core.EventSystem.StaticEvent<Events.StorageIsFull.Delegate, bool>.Event += OnStorageIsFull;
		}

		protected override void CleanUp()
		{
			MyGym.Core.EventSystem.StaticEvent<Events.StorageIsFull.Delegate, bool>.Event -= OnStorageIsFull;
		}

		public virtual void AddPriceAsReward(ItemPrice price, MoneyInfo info, bool forceResourceAdd, bool fx = false)
		{
		}

		public virtual void AddResource(StorableType type, int value, MoneyInfo info, bool force)
		{
		}

		public virtual void AddExperience(int exp)
		{
		}

		public virtual void AddFitPoints(int points)
		{
		}

		public virtual int GetFitPointsCount()
		{
			return fitPoints;
		}

		public virtual bool CanSpend(ItemPrice cost, bool forceFitBucks = false)
		{
			return default;
		}

		/// <summary>
		/// Returns only what is missing. For example, if the price is 100 coins and the wallet
		/// holds 70, the result is 30 coins, and fully covered currencies are left out. Resource
		/// shortages come from Storage, given a type-to-amount dictionary; ToDictionary throws if
		/// the price lists the same resource type twice. The result is null when nothing is short.
		/// </summary>
		public ItemPrice GetPriceShortage(ItemPrice price)
		{
			var currenciesShortage = new List<ICurrency>();

			foreach (var currency in price.Currencies)
			{
				var available = Wallet.GetAmountOf(currency.Type);

				if (available >= currency.Amount)
				{
					continue;
				}

				currenciesShortage.Add(currency.Amount - available > 0
					? (currency.Amount - available).Of(currency.Type)
					: null);
			}

			var resourcesShortage = Storage.GetResourcesShortage(
				price.Resources.ToDictionary(r => r.Type, r => r.Amount));

			if (!currenciesShortage.Any() && !resourcesShortage.Any())
			{
				return null;
			}

			return new ItemPrice
			{
				Currencies = currenciesShortage,
				Resources = resourcesShortage
					.Select(pair => new Resource(pair.Key, pair.Value))
					.ToList()
			};
		}

		/// <summary>
		/// Clamps each entry to what the player holds, keeping one entry per price entry even when
		/// it is zero. For example, a price of 100 against 70 held gives 70, and a price of 50
		/// against 80 held gives 50.
		/// </summary>
		public ItemPrice GetAvailableAmounts(ItemPrice price)
		{
			var currenciesAvailable = new List<ICurrency>();
			var resourcesAvailable = new List<Resource>();

			foreach (var currency in price.Currencies)
			{
				var available = Wallet.GetAmountOf(currency.Type);
				currenciesAvailable.Add(Math.Min(available, currency.Amount).Of(currency.Type));
			}

			foreach (var resource in price.Resources)
			{
				var available = Storage.GetResourcesCount(resource.Type);
				resourcesAvailable.Add(new Resource(resource.Type, Math.Min(available, resource.Amount)));
			}

			return new ItemPrice
			{
				Currencies = currenciesAvailable,
				Resources = resourcesAvailable,
			};
		}

		/// <summary>
		/// The base version spends nothing and always reports failure.
		/// </summary>
		public virtual bool SpendMoney(ItemPrice cost, MoneyInfo info, bool spendBucksIfNecessary = false)
		{
			return default;
		}

		public virtual Task<bool> PurchaseInAppTransactionAsync(InAppItem item)
		{
			return Task.FromResult(false);
		}

		#region PersistantLayer Implementation

		void Logic.Serialization.IPersistent.InitDefaultData()
		{
		}

		bool Logic.Serialization.IPersistent<Core.Saves.Data.Components.ProfileSaveModel>.Deserialize(Core.Saves.Data.Components.ProfileSaveModel obj)
		{
			// Assigned through the setter, so every profile property raises PropertyChanged.
			// Deserialization always reports success.
			persistentData = obj;
			return true;
		}

		Core.Saves.Data.Components.ProfileSaveModel Logic.Serialization.IPersistent<Core.Saves.Data.Components.ProfileSaveModel>.Serialize()
		{
			// Copies the advertisement singleton's current data into the model before returning
			// it. The returned object is the live model, not a copy.
			persistentData.adverticementsData = MyGym.Core.Advertisements.Advertisements.instance.data;
			return persistentData;
		}

		void Logic.Serialization.IPersistent.OnPreLoad()
		{
			// Starts each load from fresh profile data before the save is applied.
			persistentData.data = new PlayerProfileData();
		}

		void Logic.Serialization.IPersistent.OnLoaded(bool success)
		{
			if (!success)
			{
				// A failed load falls back to default profile data instead of keeping whatever was
				// deserialized.
				persistentData.data = new PlayerProfileData();
			}
		}

		public virtual void OnPostLoad(TimeSpan timePassedSinceSave, DateTime loadTimeUTC)
		{
			// Signals go out first. The advertisement timers then advance by the offline time, for
			// example 90 seconds gives SpendTime(90f). The instance event runs last, so its
			// subscribers see the advertisement state already advanced.
			PostLoadNotify();

			if (persistentData.adverticementsData != null)
			{
				persistentData.adverticementsData.SpendTime((float)timePassedSinceSave.TotalSeconds);
			}

			_onPostLoadEvent?.Invoke();
		}

		private void PostLoadNotify()
		{
			LevelLoaded.Dispatch(level);
			// Experience goes out with a difference of 0, so listeners treat the loaded value as a
			// resync, not a gain.
			ExperienceChanged.Dispatch(experience, 0);
			FitPointsUpdated.Dispatch(fitPoints);
			MyGym.Core.EventSystem.StaticEvent<Events.PlayerProfileUpdatedEvent.Delegate>.Send();
		}

		#endregion

		public virtual void OnLoadSkipped()
		{
			// Sends the same resync signals as a completed load but does not advance advertisement
			// time or raise onPostLoadEvent.
			PostLoadNotify();
		}

		protected void SendPlayerProfileUpdatedEvent()
		{
			_onPlayerProfileUpdatedEvent?.Invoke();
		}

		protected void SendLevelUpEvent()
		{
			// Broadcasts the current level over the static event; it is separate from
			// LevelUpSignal, which the level setter dispatches.
			MyGym.Core.EventSystem.StaticEvent<LevelUpEvent.Delegate, int>.Send(level);
		}

		public void SendNotEnoughMoneyEvent(ItemPrice price, bool useFitbucks)
		{
			_onNotEnoughMoneyEvent?.Invoke(price, useFitbucks);
		}

		private void OnStorageIsFull(bool showWarningFirst)
		{
			// Relays the static StorageIsFull event to this instance's subscribers, which are
			// hooked up in PreStart.
			_onStorageIsFullEvent?.Invoke(showWarningFirst);
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
