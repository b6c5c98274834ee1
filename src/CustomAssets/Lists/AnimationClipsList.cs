/*
 * An asset created from the editor menu that holds a reorderable array of animation clips.
 */
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: AnimationClip")]
	public sealed class AnimationClipsList : ScriptableObject
	{
		[ReorderableList]
		public AnimationClip[] array;
	}
}
