using GalraLio.MyGym.Data.Person.Info;
using GalraLio.MyGym.View.Actors;
using GalraLio.MyGym.View.UI.OverheadUI;
using UnityEngine;

namespace GalraLio.MyGym.Presentation
{
	/// <summary>
	/// A character in the scene: the person it shows (its id is the person's id) and its
	/// overhead icon.
	/// </summary>
	public interface ICharacterActor : IActor<int>
	{
		IPersonInfo personInfo { get; }

		/// <summary>
		/// World position.
		/// </summary>
		Vector3 position { get; }

		OverheadUIIcon overheadUIIcon { get; }

		void SetOverheadUIIcon(OverheadIconInstanceHolder iconHolder, bool removeExisting);

		void RemoveOverheadUIIcon();
	}
}
