/*
 * An asset created from the editor menu that holds a reorderable array of audio clips.
 */
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/List of: AudioClip")]
	public sealed class AudioClipsList : ScriptableObject
	{
		[ReorderableList]
		public AudioClip[] array;
	}
}
