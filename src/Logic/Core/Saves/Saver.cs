using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GalraLio.MyGym.Core;
using GalraLio.MyGym.Logic.Core.Saves.Data;
using GalraLio.MyGym.Logic.Core.Saves.Data.Components;
using GalraLio.MyGym.Logic.Serialization;
using GalraLio.MyGym.Logics;

namespace GalraLio.MyGym.Logic.Core.Saves
{
	/// <summary>
	/// Each IPersistent&lt;T&gt; of the game context writes the component T of the save and is
	/// loaded back from it, in the order of its LoadPriority.
	/// </summary>
	public class Saver : ISaver
	{
		[Inject]
		public IPersistentsProvider PersistentsProvider { get; set; }

		[Inject]
		public IDateTime Time { get; set; }

		public SaveData CreateSave()
		{
			var components = new List<IComponentSave>();
			foreach (var persistent in PersistentsProvider.Persistents)
			{
				var persistentInterface = PersistentInterfaceOf(persistent);
				if (persistentInterface == null)
				{
					continue;
				}

				var component = (IComponentSave) persistentInterface.GetMethod("Serialize").Invoke(persistent, null);
				if (component != null)
				{
					components.Add(component);
				}
			}

			return new LocalSaveData(new SaveModel(new SerializationHeader(Time.UtcNow), components));
		}

		/// <summary>
		/// OnPreLoad for all first. Then an empty save (a new game) gives each logic its default data
		/// and OnLoadSkipped. Otherwise Deserialize of its component (InitDefaultData when the save
		/// has none) and OnLoaded; then OnPostLoad with the time passed since the save.
		/// </summary>
		public void LoadFromSave(SaveData saveData)
		{
			// Priority is declared in load order.
			var persistents = PersistentsProvider.Persistents.OrderBy(persistent => persistent.LoadPriority).ToList();
			foreach (var persistent in persistents)
			{
				persistent.OnPreLoad();
			}

			if (saveData.IsEmpty)
			{
				foreach (var persistent in persistents)
				{
					persistent.InitDefaultData();
					persistent.OnLoadSkipped();
				}
				return;
			}

			var model = saveData.Result;
			foreach (var persistent in persistents)
			{
				var persistentInterface = PersistentInterfaceOf(persistent);
				var componentType = persistentInterface?.GetGenericArguments()[0];
				var component = componentType == null ? null : model.Components.FirstOrDefault(componentType.IsInstanceOfType);
				if (component == null)
				{
					persistent.InitDefaultData();
					persistent.OnLoaded(true);
				}
				else
				{
					persistent.OnLoaded(Deserialize(persistent, persistentInterface, component));
				}
			}

			var now = Time.UtcNow;
			var timePassed = now - model.Header.SaveTimestamp;
			foreach (var persistent in persistents)
			{
				persistent.OnPostLoad(timePassed, now);
			}
		}

		/// <summary>
		/// A component that throws while it is read counts as not loaded.
		/// </summary>
		private static bool Deserialize(IPersistent persistent, Type persistentInterface, IComponentSave component)
		{
			try
			{
				return (bool) persistentInterface.GetMethod("Deserialize").Invoke(persistent, new object[] { component });
			}
			catch (TargetInvocationException e)
			{
				UnityEngine.Debug.LogError($"Could not load {component.GetType().Name} into {persistent.GetType().Name}: {e.InnerException}");
				return false;
			}
		}

		private static Type PersistentInterfaceOf(IPersistent persistent)
		{
			return persistent.GetType().GetInterfaces()
				.FirstOrDefault(type => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IPersistent<>));
		}
	}
}
