using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: Texture2D")]
	public sealed class Texture2DList : ScriptableObject
	{
		[ReorderableList]
		public Texture2D[] array;
	}
}
