using System;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Presentation.Facades;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.View.Actors
{
	/// <summary>
	/// A fruit tree of the juice bar in the scene; its id is the tree's name (its object name).
	/// It shows whether it is unlocked or can be unlocked, its fruits and when the next one
	/// grows.
	/// </summary>
	public interface IFruitTreeActor : IActor<string>
	{
		void Init(IFruitTreeActorSharedDataProvider sharedDataProvider, RoomConductor roomConductor, DisplayMode displayMode,
			bool unlocked, bool canUnlock, int unlockLevel, Cost unlockCost, int numFruits, int maxFruits,
			TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft);

		void UpdateState(bool unlocked, bool canUnlock, int numFruits, TimeSpan regenTotalTime, TimeSpan regenNextTimeLeft);

		void SetDisplayMode(DisplayMode displayMode);

		void SetSelection(bool selected);

		bool unlocked { get; }

		bool canUnlock { get; }

		int unlockLevel { get; }

		Cost unlockCost { get; }

		int numFruits { get; }

		int maxFruits { get; }

		/// <summary>
		/// UTC time the next fruit grows.
		/// </summary>
		DateTime regenEndNextTime { get; }

		Sprite fruitTypeSprite { get; }

		void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting);

		void RemoveOverheadUIIcon();

		ActorPointerEvent<string> pointerClickEvent { get; }
	}
}
