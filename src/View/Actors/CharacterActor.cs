using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.Logic.Persons;
using GalraLio.MyGym.Presentation;
using GalraLio.MyGym.View.NavigationHelpers;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;
using UnityEngine.AI;

namespace GalraLio.MyGym.View.Actors
{
	/// <summary>
	/// A character in the scene: walks (or runs) where its person is sent through the
	/// NavigationController and reports how the walk ended, turns, is put somewhere at once, and
	/// carries the person's overhead icons.
	/// </summary>
	public class CharacterActor : MonoBehaviour, ICharacterActor
	{
		[SerializeField]
		protected float walkSpeed = 1.2f;

		[SerializeField]
		protected float runSpeed = 3.0f;

		/// <summary>
		/// The point over the head the overhead icons follow (the actor itself when not set).
		/// </summary>
		[SerializeField]
		protected Transform overheadAnchor;

		private readonly List<OverheadIconInstanceHolder> overheadIcons = new List<OverheadIconInstanceHolder>();
		private NavigationController navigation;
		private Action<MovementResult> onMoveComplete;
		private MovementMode movementMode = MovementMode.Walk;
		private IWorldPositionProvider worldPositionProvider;

		public IPersonInfo personInfo { get; private set; }

		public int id => personInfo.id;

		public Vector3 position => transform.position;

		public IWorldPositionProvider defaultWorldPositionProvider =>
			worldPositionProvider ?? (worldPositionProvider = new DynamicWorldPositionProvider(overheadAnchor != null ? overheadAnchor : transform));

		public OverheadUIIcon overheadUIIcon => overheadIcons.Count > 0 ? overheadIcons[overheadIcons.Count - 1].icon : null;

		public bool isMoving => onMoveComplete != null;

		protected virtual void Awake()
		{
			navigation = GetComponent<NavigationController>();
			navigation.onNavigationComplete += OnNavigationComplete;
		}

		protected virtual void OnDestroy()
		{
			if (navigation != null)
				navigation.onNavigationComplete -= OnNavigationComplete;

			RemoveOverheadUIIcon();
		}

		/// <summary>
		/// Binds the actor to the person it shows (again when the person turned into another kind
		/// of person).
		/// </summary>
		public void Init(IPersonInfo person)
		{
			personInfo = person;
		}

		/// <summary>
		/// Walks to the point; onComplete is told how the walk ended. A walk under way is
		/// replaced (and told it was canceled).
		/// </summary>
		public void MoveTo(Vector3 worldPosition, Action<MovementResult> onComplete)
		{
			EndMove(MovementResult.Canceled);
			onMoveComplete = onComplete;

			NavigationController.NavigationResult result = navigation.StartNavigation(worldPosition, CurrentSpeed,
				NavigationController.LinkTraverseMode.Automatic, 0, NavMesh.AllAreas);
			if (result != NavigationController.NavigationResult.Complete)
				EndMove(MovementResult.Failed);
		}

		public void Stop()
		{
			navigation.StopMovement();
			EndMove(MovementResult.Canceled);
		}

		public void Teleport(Vector3 worldPosition)
		{
			navigation.TeleportTo(worldPosition);
			EndMove(MovementResult.Canceled);
		}

		public void Teleport(Vector3 worldPosition, float headingDegrees)
		{
			Teleport(worldPosition);
			transform.rotation = Quaternion.Euler(0f, headingDegrees, 0f);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - transform.position;
			direction.y = 0f;
			if (direction.sqrMagnitude > Mathf.Epsilon)
				transform.rotation = Quaternion.LookRotation(direction);
		}

		public void SetMovementMode(MovementMode mode)
		{
			movementMode = mode;
			if (isMoving)
				navigation.SetSpeed(CurrentSpeed);
		}

		public void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting)
		{
			if (removeExisting)
				RemoveOverheadUIIcon();

			if (iconHolder.icon != null && iconHolder.icon.worldPositionProvider == null)
				iconHolder.icon.worldPositionProvider = defaultWorldPositionProvider;

			overheadIcons.Add(iconHolder);
		}

		public void RemoveOverheadUIIcon()
		{
			foreach (OverheadIconInstanceHolder icon in overheadIcons)
				icon.Cleanup();

			overheadIcons.Clear();
		}

		private float CurrentSpeed => movementMode == MovementMode.Run ? runSpeed : walkSpeed;

		private void OnNavigationComplete(NavigationController.NavigationResult result)
		{
			EndMove(result == NavigationController.NavigationResult.Complete ? MovementResult.Complete : MovementResult.Failed);
		}

		private void EndMove(MovementResult result)
		{
			Action<MovementResult> callback = onMoveComplete;
			onMoveComplete = null;
			callback?.Invoke(result);
		}
	}
}
