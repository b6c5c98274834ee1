/*
 * An asset created from the editor menu that holds a reorderable array of GameObject references.
 */
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: GameObject")]
	public sealed class GameObjectsList : ScriptableObject
	{
		[ReorderableList]
		public GameObject[] array;
	}
}
