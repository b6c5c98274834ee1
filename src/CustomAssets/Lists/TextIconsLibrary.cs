/*
 * Maps inline text tokens, like the "@arms@" used below, to sprites by matching a string against
 * the first icon whose name it starts with. A lookup returns either an index, to be used with
 * GetIconTextLength and GetIcon, or the sprite directly. The stat helpers turn FitnessType values
 * into these tokens.
 */
using UnityEngine;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.Person;
using GalraLio.MyGym.Logic.Components.Stats;

namespace GalraLio.MyGym.CustomAssets.Lists
{
	[CreateAssetMenu(menuName = "Kingdom/Lists/Text Icons Library")]
	public sealed class TextIconsLibrary : ScriptableObject
	{
		[System.Serializable]
		public struct NamedIcon
		{
			public string name;
			public Sprite image;
		}
		
		[ReorderableList]
		public NamedIcon[] icons;

		public int GetIconIndex(string str) {
			for (int i = 0; i < icons.Length; i++)
			{
				if (str.IndexOf(icons[i].name) == 0)
					return i;
			}
			
			return -1;
		}

		/// <summary>
		/// Uses the same prefix search, but falls back to icon 0, so with an empty icons array any
		/// miss throws.
		/// </summary>
		public Sprite GetSprite(string str) {
			for (int i = 0; i < icons.Length; i++)
			{
				if (str.IndexOf(icons[i].name) == 0)
					return icons[i].image;
			}

			// first one is 'default', always have a sensible icon for default index
			return icons[0].image;
		}
		
		public int GetIconTextLength(int index) {
			return icons[index].name.Length;
		}
		
		public Sprite GetIcon(int index) {
			return icons[index].image;
		}

		/// <summary>
		/// Stat indices outside the four FitnessType cases give an empty string.
		/// </summary>
		public string GetStatText(int statIndex) {
			string ret = string.Empty;

			switch (statIndex)
			{
				case (int)FitnessType.Endurance: ret = @"@cardio@"; break;
				case (int)FitnessType.Body: ret = @"@torso@"; break;
				case (int)FitnessType.Arms: ret = @"@arms@"; break;
				case (int)FitnessType.Legs: ret = @"@legs@"; break;
			}

			return ret;
		}

		/// <summary>
		/// Unknown stat indices fall back to the legs icon.
		/// </summary>
		public Sprite GetStatIcon(int statIndex) {
			switch (statIndex)
			{
				case (int)FitnessType.Endurance:
					return GetSprite(@"@cardio@");
				case (int)FitnessType.Body:
					return GetSprite(@"@torso@");
				case (int)FitnessType.Arms:
					return GetSprite(@"@arms@");
				case (int)FitnessType.Legs:
					return GetSprite(@"@legs@");
			}

			return GetSprite(@"@legs@");
		}
	}
}
