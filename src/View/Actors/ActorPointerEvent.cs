using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.Actors
{
	/// <summary>
	/// A pointer event (down, up, click, drag) on an actor, with the id of the actor.
	/// </summary>
	public class ActorPointerEvent<TId> : UnityEvent<TId, PointerEventData>
	{
	}
}
