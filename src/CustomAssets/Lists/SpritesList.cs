using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: Sprite")]
	public sealed class SpritesList : ScriptableObject
	{
		[ReorderableList]
		public Sprite[] array;
	}
}
