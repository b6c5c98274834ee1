/*
 * Keeps one scene actor per logic person id, built from the prefab that matches the person's type
 * and parented under the room object of the person's room. Logic events arrive through static
 * event fields and are matched to an actor by id. Move, teleport and look-at destinations become
 * world points through TryGetPosition, which uses the room conductor, the equipment provider or
 * another actor. Each frame Update sends the logic the room coordinates of actors that have moved,
 * using reportedPositions to skip those that have not. Portraits and juice order icons are cached
 * per id alongside the actors. The handlers are added in Awake and removed in OnDestroy, so they
 * run only while this component exists.
 */
using System;
using System.Collections.Generic;
using GalraLio.MyGym.Core.EventSystem;
using GalraLio.MyGym.Data;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Common.SkipLogic;
using GalraLio.MyGym.Logic.Estate;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Logic.Persons.Events;
using GalraLio.MyGym.Logic.Persons.Facade;
using GalraLio.MyGym.Logic.Quests.Juicer;
using GalraLio.MyGym.Logic.Storables;
using GalraLio.MyGym.Presentation.Base;
using GalraLio.MyGym.Presentation.Facades.Interfaces;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.Actors.Helpers;
using GalraLio.MyGym.View.CameraHelpers;
using GalraLio.MyGym.View.Rooms;
using GalraLio.MyGym.View.UI.OverheadUI;
using GalraLio.MyGym.View.UI.OverheadUI.Components;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
	/// <summary>
	/// The characters of the gym in the scene: an actor per person, made when the person is born
	/// in a room and destroyed when he dies, moved, stopped and put where the logic sends him. It
	/// tells the logic where the characters walked to, passes the player's selection on, and
	/// gives the other presenters the actors and portraits (ICharacterInteractionProvider).
	/// </summary>
	public class PresentationPersonManager : BasePresenter<IPresentationPersonManager, ILogicPersonManager>,
		IPresentationPersonManager, ICharacterInteractionProvider
	{
		[SerializeField]
		protected CharacterVisitorActor visitorPrefab;

		[SerializeField]
		protected CharacterTrainerActor trainerPrefab;

		[SerializeField]
		protected CharacterPasserbyActor passerbyPrefab;

		[SerializeField]
		protected CharacterPortrait portraitPrefab;

		/// <summary>
		/// The order icon over a juice bar customer waiting to be served.
		/// </summary>
		[SerializeField]
		protected SingleActionIcon characterOrderIconPrefab;

		/// <summary>
		/// Every handler finds the actor here by person id. An event for an id that has not been
		/// born, or has already died, does nothing, except a move, which is reported as Failed.
		/// </summary>
		private readonly Dictionary<int, CharacterActor> actors = new Dictionary<int, CharacterActor>();
		/// <summary>
		/// Portraits made by GetPortrait(int) are reused. A destroyed Unity object compares equal
		/// to null, so a stale entry is rebuilt on the next request.
		/// </summary>
		private readonly Dictionary<int, CharacterPortrait> portraits = new Dictionary<int, CharacterPortrait>();
		private readonly Dictionary<int, OverheadIconInstanceHolder<SingleActionIcon>> orderIcons = new Dictionary<int, OverheadIconInstanceHolder<SingleActionIcon>>();
		/// <summary>
		/// The last position sent per id. It is dropped on death, so a reborn id reports its first
		/// position again.
		/// </summary>
		private readonly Dictionary<int, Vector3> reportedPositions = new Dictionary<int, Vector3>();

		public event CharacterPositionUpdatedEvent onCharacterPositionUpdated;

		public event Action<IPersonInfo, bool> onCharacterSelected;

		public event Action<IPersonInfo> onCharacterDeselected;

		public event Action<IPersonInfo, int, Exercise, ExerciseInitiator, ExerciseFlags> onEndExercise;

		/// <summary>
		/// Read from the logic on every access; it is not cached here.
		/// </summary>
		public int selectedCharacterId => logic.selectedCharacterId;

		protected override void Awake()
		{
			base.Awake();

			// These are static events, so each handler added here must be removed in OnDestroy. A
			// handler left behind would keep being called on a destroyed presenter.
			CharacterBirthEvent.Event += OnCharacterBirth;
			CharacterDeathEvent.Event += OnCharacterDeath;
			MoveCharacterEvent.Event += OnMoveCharacter;
			StopCharacterEvent.Event += OnStopCharacter;
			TeleportCharacterEvent.Event += OnTeleportCharacter;
			ChangeCharacterMovementModeEvent.Event += OnChangeMovementMode;
			CharacterLookAtEvent.Event += OnLookAt;
			SetSelectionEvent.Event += OnSetSelection;
			CharacterEndedExerciseEvent.Event += OnCharacterEndedExercise;
			CharacterTypeChangedEvent.Event += OnCharacterTypeChanged;
			CharacterTransferEvent.Event += OnCharacterTransfer;
			CharacterStateChangedEvent.Event += OnCharacterStateChanged;
		}

		/// <summary>
		/// The visitor card's claim and kick buttons act on the selected visitor.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			// The lambdas read selectedCharacterId when the button is pressed, not when they are
			// assigned, so they always act on the current selection.
			gui.hud.personPanel.visitor.OnClaimRequest = () => logic.ClaimQuestRequest(logic.selectedCharacterId);
			gui.hud.personPanel.visitor.OnKickRequest = () => KickVisitor(logic.selectedCharacterId);
		}

		protected override void OnDestroy()
		{
			CharacterBirthEvent.Event -= OnCharacterBirth;
			CharacterDeathEvent.Event -= OnCharacterDeath;
			MoveCharacterEvent.Event -= OnMoveCharacter;
			StopCharacterEvent.Event -= OnStopCharacter;
			TeleportCharacterEvent.Event -= OnTeleportCharacter;
			ChangeCharacterMovementModeEvent.Event -= OnChangeMovementMode;
			CharacterLookAtEvent.Event -= OnLookAt;
			SetSelectionEvent.Event -= OnSetSelection;
			CharacterEndedExerciseEvent.Event -= OnCharacterEndedExercise;
			CharacterTypeChangedEvent.Event -= OnCharacterTypeChanged;
			CharacterTransferEvent.Event -= OnCharacterTransfer;
			CharacterStateChangedEvent.Event -= OnCharacterStateChanged;

			base.OnDestroy();
		}

		/// <summary>
		/// Tells the logic where the characters that moved are now.
		/// </summary>
		private void Update()
		{
			foreach (CharacterActor actor in actors.Values)
			{
				Vector3 position = actor.transform.position;
				Vector3 reported;
				// Unity's Vector3 equality tolerates tiny differences, so jitter below that
				// tolerance is not reported.
				if (reportedPositions.TryGetValue(actor.id, out reported) && reported == position)
					continue;

				// Stored before the conductor check, so a person without a room view is not looked
				// up again every frame while standing still.
				reportedPositions[actor.id] = position;
				Person person = logic.GetPerson(actor.id);
				RoomConductor conductor = GetConductor(person);
				if (conductor == null)
					continue;

				// The world point is first made local to the room, then mapped to cells. The
				// coordinates therefore stay correct when the room object is moved or rotated. The
				// heading sent is the world yaw.
				RoomCoordinates coordinates = conductor.coordsMapper.ConvertPositionToRoomCoordinates(conductor.transform.InverseTransformPoint(position));
				onCharacterPositionUpdated?.Invoke(actor.id, coordinates, actor.transform.eulerAngles.y);
			}
		}

		public ICharacterActor GetCharacterActor(int id)
		{
			CharacterActor actor;
			// Null for an id with no actor.
			return actors.TryGetValue(id, out actor) ? actor : null;
		}

		public void SelectCharacter(int id)
		{
			logic.SelectCharacterRequest(id);
		}

		public void DeselectCharacter(int id)
		{
			logic.DeselectCharacterIfSelectedRequest(id);
		}

		public void KickVisitor(int id)
		{
			logic.KickRequest(id);
		}

		public CharacterPortrait GetPortrait(int id)
		{
			CharacterPortrait portrait;
			if (!portraits.TryGetValue(id, out portrait) || portrait == null)
			{
				Person person = logic.GetPerson(id);
				// An id the logic does not know gets a portrait with the default appearance, named
				// "Person_" plus the id.
				portrait = CreatePortrait(person != null ? person.appearance : default(PersonAppearance), "Person_" + id);
				portraits[id] = portrait;
			}

			return portrait;
		}

		public CharacterPortrait GetPortrait(PersonAppearance appearance, string viewName)
		{
			// Builds a new portrait on every call and caches nothing, so the caller holds the only
			// reference.
			return CreatePortrait(appearance, viewName);
		}

		/// <summary>
		/// A juice bar customer sitting at the bar and waiting to be served shows his order: the
		/// first juice he wants, how many, and (interactable) whether the storage has what it
		/// takes.
		/// </summary>
		public void UpdateOverheadUI(int id)
		{
			CharacterActor actor;
			if (!actors.TryGetValue(id, out actor))
				return;

			var juicer = logic.GetPerson(id) as PersonJuicer;
			JuiceQuestLogic quest = juicer?.juiceQuest;
			// The icon shows only while the quest is open, has at least one objective, the juicer
			// is in Workout and has not started drinking.
			bool waiting = quest != null && !quest.Completed && quest.ObjectivesCount > 0 &&
			               juicer.state == PersonState.Workout && !juicer.drinkStarted;

			OverheadIconInstanceHolder<SingleActionIcon> icon;
			orderIcons.TryGetValue(id, out icon);

			// The icon is also removed when no prefab is assigned, so a missing prefab never
			// leaves a stale icon.
			if (!waiting || characterOrderIconPrefab == null)
			{
				if (icon != null)
				{
					icon.Cleanup();
					orderIcons.Remove(id);
				}

				return;
			}

			// A holder whose instance was destroyed is replaced. The click listener captures this
			// id, so tapping the icon selects this customer.
			if (icon == null || icon.instance == null)
			{
				icon = new OverheadIconInstanceHolder<SingleActionIcon>(characterOrderIconPrefab);
				icon.instance.onClick.AddListener(() => SelectCharacter(id));
				orderIcons[id] = icon;
				actor.SetOverheadUIIcon(icon, false);
			}

			// Only the first objective is shown. The ObjectivesCount > 0 check above guarantees
			// that index 0 exists.
			icon.instance.iconSprite = Storable.GetIcon(quest.Objectives[0].Juice);
			icon.instance.labelText = quest.Objectives[0].Amount.ToString();
			icon.instance.interactable = quest.CanPayOrder;
		}

		private CharacterPortrait CreatePortrait(PersonAppearance appearance, string viewName)
		{
			// Parented under this presenter and hidden until a panel shows it.
			CharacterPortrait portrait = Instantiate(portraitPrefab, transform, false);
			portrait.name = string.Format("{0} ({1}, {2}, {3})", viewName, appearance.viewType, appearance.gender, appearance.race);
			portrait.Hide();
			return portrait;
		}

		/// <summary>
		/// Any person that is neither trainer nor passerby, including null, gets the visitor
		/// prefab.
		/// </summary>
		private CharacterActor GetPrefab(Person person)
		{
			if (person is PersonTrainer)
				return trainerPrefab;

			if (person is PersonPasserby)
				return passerbyPrefab;

			return visitorPrefab;
		}

		private RoomConductor GetConductor(Person person)
		{
			if (person == null)
				return null;

			// The room is looked up by the person's roomName. Without a view or conductor the
			// person cannot be placed or reported.
			IRoomView room = clubInteractionProvider.GetRoom(person.roomName);
			return room != null ? room.RoomConductor : null;
		}

		/// <summary>
		/// The world point of a destination in the person's room; false when it cannot be found.
		/// </summary>
		private bool TryGetPosition(Person person, CharacterDestination destination, out Vector3 position)
		{
			// Position stays zero on every path that returns false.
			position = Vector3.zero;
			RoomConductor conductor = GetConductor(person);
			if (conductor == null)
				return false;

			switch (destination.mode)
			{
				case CharacterDestination.Mode.Coordinates:
					// The reverse of Update's path: room coordinates become a room-local point,
					// then a world point.
					position = conductor.transform.TransformPoint(conductor.coordsMapper.ConvertPositionFromRoomCooordinates(destination.coordinates));
					return true;
				case CharacterDestination.Mode.Zone:
					return conductor.GenerateRandomPointInsideZone(destination.zoneName, out position);
				case CharacterDestination.Mode.Equipment:
					// A missing equipment provider counts the same as a missing piece of
					// equipment.
					IEquipmentActor equipment = equipmentInteractionProvider?.GetEquipmentActor(destination.equipmentId);
					if (equipment == null)
						return false;

					position = equipment.position;
					return true;
				case CharacterDestination.Mode.Person:
					CharacterActor target;
					if (!actors.TryGetValue(destination.characterId, out target))
						return false;

					// Example: target at (0,0,0) and self at (3,1,4) give away (3,0,4), normalised
					// to (0.6,0,0.8). A multiplier of 2 gives (1.2,0,1.6), on the flat line from
					// the target towards self. Without a self actor, or when both stand on the
					// same spot, the target's own position is used.
					position = target.transform.position;
					CharacterActor self;
					if (actors.TryGetValue(person.id, out self))
					{
						Vector3 away = self.transform.position - position;
						away.y = 0f;
						if (away.sqrMagnitude > Mathf.Epsilon)
							position += away.normalized * destination.distanceMultiplier;
					}

					return true;
			}

			// Any other mode cannot be resolved.
			return false;
		}

		private void OnCharacterBirth(Person person, bool restored, CharacterDestination spawnDestination)
		{
			RoomConductor conductor = GetConductor(person);
			CharacterActor prefab = GetPrefab(person);
			// Without a room conductor or a prefab no actor is made, and every later event for
			// this id is ignored.
			if (conductor == null || prefab == null)
				return;

			CharacterActor actor;
			// A second birth for an id destroys the existing actor before the new one replaces it.
			if (actors.TryGetValue(person.id, out actor) && actor != null)
				Destroy(actor.gameObject);

			// worldPositionStays false keeps the prefab's local placement inside the room object.
			actor = Instantiate(prefab, conductor.roomObject.transform, false);
			actor.name = string.Format("{0} {1}", person.GetType().Name, person.id);
			actor.Init(person);
			actors[person.id] = actor;

			Vector3 position;
			// If the spawn point cannot be resolved, the actor stays at the prefab's local
			// position in the room.
			if (TryGetPosition(person, spawnDestination, out position))
			{
				// Only Coordinates destinations carry a heading. Other modes teleport without one.
				if (spawnDestination.mode == CharacterDestination.Mode.Coordinates)
					actor.Teleport(position, spawnDestination.heading);
				else
					actor.Teleport(position);
			}

			// A juice customer who is born already waiting gets the order icon at once.
			UpdateOverheadUI(person.id);
		}

		private void OnCharacterDeath(int id)
		{
			CharacterActor actor;
			if (actors.TryGetValue(id, out actor))
			{
				actors.Remove(id);
				reportedPositions.Remove(id);
				orderIcons.Remove(id);
				if (actor != null)
					Destroy(actor.gameObject);
			}
		}

		private void OnMoveCharacter(Person person, CharacterDestination destination, Logic.Persons.Events.IMovementSettingsInfo settings,
			Action<int, MovementResult> onComplete)
		{
			CharacterActor actor;
			Vector3 position;
			// A missing actor or an unresolvable destination completes at once with Failed, so the
			// logic gets a result either way.
			if (!actors.TryGetValue(person.id, out actor) || !TryGetPosition(person, destination, out position))
			{
				onComplete?.Invoke(person.id, MovementResult.Failed);
				return;
			}

			int id = person.id;
			// The actor's result is forwarded together with the person's id.
			actor.MoveTo(position, result => onComplete?.Invoke(id, result));
		}

		private void OnStopCharacter(Person person)
		{
			CharacterActor actor;
			if (actors.TryGetValue(person.id, out actor))
				actor.Stop();
		}

		private void OnTeleportCharacter(Person person, CharacterDestination destination)
		{
			CharacterActor actor;
			Vector3 position;
			// An unresolvable destination leaves the actor where it is, and nothing is reported.
			if (actors.TryGetValue(person.id, out actor) && TryGetPosition(person, destination, out position))
				actor.Teleport(position);
		}

		private void OnChangeMovementMode(Person person, MovementMode mode)
		{
			CharacterActor actor;
			if (actors.TryGetValue(person.id, out actor))
				actor.SetMovementMode(mode);
		}

		private void OnLookAt(Person person, CharacterDestination destination)
		{
			CharacterActor actor;
			Vector3 position;
			if (actors.TryGetValue(person.id, out actor) && TryGetPosition(person, destination, out position))
				actor.LookAt(position);
		}

		private void OnSetSelection(Person person, bool selected, bool focus)
		{
			if (!selected)
			{
				// Deselection is passed on even when no actor exists.
				onCharacterDeselected?.Invoke(person);
				return;
			}

			CharacterActor actor;
			// The camera moves only when focus was asked for and both the actor and the camera
			// exist; the selection event fires either way.
			if (focus && actors.TryGetValue(person.id, out actor) && CameraController.instance != null)
				CameraController.instance.CenterCameraOn(actor.transform.position);

			onCharacterSelected?.Invoke(person, focus);

			// A visitor working out offers the rest of the exercise for a skip.
			if (person.Skippable != null && person.SkipMode == SkipMode.CostOrFree)
				gui.hud.skipPanel.Display(person.Skippable, true, () => logic.selectedCharacterId != person.id, null, Loc.Get("idWorkout"));
		}

		private void OnCharacterEndedExercise(Person person, Equipment equipment, Exercise exercise, ExerciseInitiator initiator, ExerciseFlags flags)
		{
			// A null equipment is reported as EquipmentData.InvalidId.
			onEndExercise?.Invoke(person, equipment != null ? equipment.id : Data.Estate.EquipmentData.InvalidId, exercise, initiator, flags);
		}

		private void OnCharacterTypeChanged(Person person)
		{
			CharacterActor actor;
			// The existing actor is re-initialised in place. It is not swapped for the prefab of
			// the new type.
			if (actors.TryGetValue(person.id, out actor))
				actor.Init(person);

			UpdateOverheadUI(person.id);
		}

		private void OnCharacterTransfer(Person person, RoomType roomType)
		{
			CharacterActor actor;
			RoomConductor conductor = GetConductor(person);
			// worldPositionStays true keeps the character at its world spot while it moves under
			// the new room object.
			if (actors.TryGetValue(person.id, out actor) && conductor != null)
				actor.transform.SetParent(conductor.roomObject.transform, true);
		}

		private void OnCharacterStateChanged(Person person, PersonState oldState, PersonState newState)
		{
			// The order icon depends on the Workout state, so every state change re-checks it.
			UpdateOverheadUI(person.id);
		}
	}
}
