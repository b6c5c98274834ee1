/*
 * Asset listing, for each storable id, the prefab used to show that juice bar drink, edited as a
 * reorderable list in the inspector.
 */
using UnityEngine;
using GalraLio.InspectorHelpers;

namespace GalraLio.MyGym.Presentation {
    [CreateAssetMenu(menuName = "Kingdom/Lists/List of: JuiceDrinkPrefab")]
    public class JuiceBarDrinkPrefabs : ScriptableObject {
        [System.Serializable]
        public struct JuiceDrinkPrefab {
            public string storable_id;
            public GameObject prefab;
        }

        [ReorderableList]
        public JuiceDrinkPrefab[] array;
    }
}
