/*
 * An asset created from the editor menu that holds a reorderable array of LazyLoadTexture2D
 * entries, edited in the inspector as one list.
 */
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Core.Assets;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: LazyLoadTexture2D")]
	public sealed class LazyLoadTexture2DList : ScriptableObject
	{
		[ReorderableList]
		public LazyLoadTexture2D[] array;
	}
}
