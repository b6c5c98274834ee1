using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
	/// <summary>
	/// The position of an actor (plus an offset), so an overhead icon follows the actor.
	/// </summary>
	public class ActorPositionWorldPositionProvider<T> : IWorldPositionProvider
	{
		private readonly IActor<T> actor;
		private readonly Vector3 offset;

		public ActorPositionWorldPositionProvider(IActor<T> actor, bool allowUpdate)
			: this(actor, Vector3.zero, allowUpdate)
		{
		}

		public ActorPositionWorldPositionProvider(IActor<T> actor, Vector3 offset, bool allowUpdate)
		{
			this.actor = actor;
			this.offset = offset;
			this.allowUpdate = allowUpdate;
			enabled = true;
		}

		public bool allowUpdate { get; set; }

		public bool enabled { get; set; }

		public Vector3 GetWorldPosition()
		{
			return actor.gameObject.transform.position + offset;
		}
	}
}
