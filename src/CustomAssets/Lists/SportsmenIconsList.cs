/*
 * An asset created from the editor menu that stores one icon sprite and one display name per
 * sportsman type, looked up by enum value.
 */
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.Person;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
    [CreateAssetMenu(menuName = "Kingdom/Lists/Sportsmen Icons List")]
    public sealed class SportsmenIconsList : ScriptableObject
    {
        [ReorderableList(LabelsEnumType = typeof(SportsmanType))]
        public SportsmenItemDesc[] items;
		
        [System.Serializable]
        public struct SportsmenItemDesc
        {
            public Sprite sprite;
            public string name;
        }

        /// <summary>
        /// Indexes items by the enum's integer value, so the array order must follow SportsmanType;
        /// a value past the array's end throws IndexOutOfRangeException.
        /// </summary>
        public Sprite GetSportsmanIcon(SportsmanType type) {
            return items[(int) type].sprite;
        }
    }
}
