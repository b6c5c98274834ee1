using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Logic.FacadesBase;
using GalraLio.MyGym.Logic.Serialization;

namespace GalraLio.MyGym.Logics
{
	/// <summary>
	/// Keeps the logic components of the game context from the moment they start: hands their
	/// persistent state to the saver, and tells each that the game has started, at once if it
	/// starts later than the game.
	/// </summary>
	public class LogicGuard : IPersistentsProvider
	{
		[Inject]
		public LogicComponentStartedSignal LogicComponentStarted { get; set; }

		private readonly List<LogicComponent> components = new List<LogicComponent>();
		private bool gameStarted;
		private bool isInitialSave;

		public IEnumerable<IPersistent> Persistents => components
			.SelectMany(component => (component as IPersistentsProvider)?.Persistents ?? Enumerable.Empty<IPersistent>())
			.Concat(components.OfType<IPersistent>())
			.Distinct();

		public void Init()
		{
			LogicComponentStarted.AddListener(OnLogicComponentStarted);
		}

		public void OnGameStarted(bool isInitialSave)
		{
			gameStarted = true;
			this.isInitialSave = isInitialSave;
			foreach (var component in components.ToList())
			{
				component.OnGameStarted(isInitialSave);
			}
		}

		private void OnLogicComponentStarted(LogicComponent component)
		{
			if (components.Contains(component))
			{
				return;
			}

			components.Add(component);
			if (gameStarted)
			{
				component.OnGameStarted(isInitialSave);
			}
		}
	}
}
