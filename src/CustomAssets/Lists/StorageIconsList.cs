/*
 * Asset that maps each ResourceType to a sprite by array position, so the items array must follow
 * the enum's order.
 */
using System;
using GalraLio.InspectorHelpers;
using GalraLio.MyGym.Data.PlayerProfile;
using UnityEngine;

namespace GalraLio.MyGym.CustomAssets.Lists
{
    [CreateAssetMenu(menuName = "Kingdom/Lists/Storage Icons List")]
    public sealed class StorageIconsList : ScriptableObject
    {
        [Serializable]
        public struct StorageItemDesc
        {
            public string name;
            public Sprite sprite;
        }
        
        [ReorderableList(LabelsEnumType = typeof(ResourceType))]
        public StorageItemDesc[] items;

        /// <summary>
        /// Precondition: items holds an entry for every ResourceType value, since the enum's
        /// integer is used directly as the index.
        /// </summary>
        public Sprite GetResourceIcon(ResourceType resource) => items[(int) resource].sprite;
    }
}
