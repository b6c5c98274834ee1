using GalraLio.MyGym.View.Actors;
using UnityEngine;

namespace GalraLio.MyGym.Presentation.Facades
{
	/// <summary>
	/// What the fruit trees share, from their presenter: the cursor object a selected tree shows.
	/// </summary>
	public interface IFruitTreeActorSharedDataProvider
	{
		GameObject GetCursorObject(IFruitTreeActor actor);
	}
}
