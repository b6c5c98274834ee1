/*
 * An asset created from the editor menu that holds a reorderable array of meshes.
 */
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: Mesh")]
	public sealed class MeshesList : ScriptableObject
	{
		[ReorderableList]
		public Mesh[] array;
	}
}
