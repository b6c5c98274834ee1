/*
 * An asset created from the editor menu with a reorderable list of entries, each a serializable
 * struct wrapping one sprite. The list attribute is given RankAchievementType as its label enum.
 */
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.RankAchievement;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
    [CreateAssetMenu(menuName = "Kingdom/Lists/'RankAchievementIcon's List")]
    public sealed class RankAchievementIconList : ScriptableObject
    {
        [ReorderableList(LabelsEnumType = typeof(RankAchievementType))]
        public RankAchievementItemDesc[] items;
		
        [System.Serializable]
        public struct RankAchievementItemDesc
        {
            public Sprite sprite;
        }
    }
}
