using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logic.Shop.Facade;
using UnityEngine;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Decides when the game is saved (main mode only). A SaveRequested saves at once (Immediate),
	/// at the end of the frame (OnThisFrame) or a few seconds later (Soon), requests that wait
	/// being joined into one save; a TransactionalSaveRequested saves at once and its transaction
	/// completes when the save is written. The save goes out as SaveReady to WriteSaveCommand.
	/// While any SaveBlockingContext keeps saving disabled (Initial until the loaded game has
	/// started) requests are dropped and transactions wait to be saved.
	/// </summary>
	public class SaveScheduler
	{
		[Inject]
		public SaveRequested SaveRequested { get; set; }

		[Inject]
		public TransactionalSaveRequested TransactionalSaveRequested { get; set; }

		[Inject]
		public ChangeSaveBehaviour ChangeSaveBehaviour { get; set; }

		[Inject]
		public GameModeContextRemoved GameModeContextRemoved { get; set; }

		[Inject]
		public SaveReady SaveReady { get; set; }

		[Inject]
		public ISaver Saver { get; set; }

		[Inject]
		public ICoroutineProvider Coroutiner { get; set; }

		private readonly HashSet<SaveBlockingContext> blockingContexts = new HashSet<SaveBlockingContext> { SaveBlockingContext.Initial };
		private readonly List<Transaction> waitingTransactions = new List<Transaction>();
		private const float SoonDelaySeconds = 5f;

		private bool saveAtEndOfFrame;
		private bool saveSoon;

		private bool SavesEnabled => blockingContexts.Count == 0;

		[PostConstruct]
		public void Init()
		{
			SaveRequested.AddListener(OnSaveRequested);
			TransactionalSaveRequested.AddListener(OnTransactionalSaveRequested);
			// ChangeSaveBehaviour belongs to the app context and outlives this game context.
			ChangeSaveBehaviour.AddListener(OnChangeSaveBehaviour);
			GameModeContextRemoved.AddListener(OnGameModeContextRemoved);
		}

		private void OnSaveRequested(SaveType type)
		{
			if (!SavesEnabled)
			{
				return;
			}

			switch (type)
			{
				case SaveType.Immediate:
					Save(new Transaction());
					break;
				case SaveType.OnThisFrame:
					if (!saveAtEndOfFrame)
					{
						saveAtEndOfFrame = true;
						Coroutiner.StartCoroutine(SaveAtEndOfFrame());
					}
					break;
				case SaveType.Soon:
					if (!saveSoon)
					{
						saveSoon = true;
						Coroutiner.StartCoroutine(SaveSoon());
					}
					break;
			}
		}

		private IEnumerator SaveAtEndOfFrame()
		{
			yield return new WaitForEndOfFrame();
			if (saveAtEndOfFrame)
			{
				SaveIfEnabled();
			}
		}

		private IEnumerator SaveSoon()
		{
			yield return new WaitForSeconds(SoonDelaySeconds);
			if (saveSoon)
			{
				SaveIfEnabled();
			}
		}

		private void SaveIfEnabled()
		{
			saveAtEndOfFrame = false;
			saveSoon = false;
			if (SavesEnabled)
			{
				Save(new Transaction());
			}
		}

		private void OnTransactionalSaveRequested(Transaction transaction)
		{
			if (SavesEnabled)
			{
				Save(transaction);
			}
			else
			{
				waitingTransactions.Add(transaction);
			}
		}

		private void OnChangeSaveBehaviour(SaveBehaviour behaviour, SaveBlockingContext context)
		{
			if (behaviour == SaveBehaviour.SaveDisabled)
			{
				blockingContexts.Add(context);
				return;
			}

			blockingContexts.Remove(context);
			if (SavesEnabled && waitingTransactions.Count > 0)
			{
				var transactions = waitingTransactions.ToList();
				waitingTransactions.Clear();
				foreach (var transaction in transactions)
				{
					Save(transaction);
				}
			}
		}

		/// <summary>
		/// WriteSaveCommand completes the transaction; one nobody waits on is made for plain saves.
		/// A save holds every change so far, so the saves still waiting are not needed any more.
		/// </summary>
		private void Save(Transaction transaction)
		{
			saveAtEndOfFrame = false;
			saveSoon = false;
			SaveReady.Dispatch(Saver.CreateSave(), transaction);
		}

		private void OnGameModeContextRemoved()
		{
			ChangeSaveBehaviour.RemoveListener(OnChangeSaveBehaviour);
			GameModeContextRemoved.RemoveListener(OnGameModeContextRemoved);
		}
	}
}
