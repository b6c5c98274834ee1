using UnityEngine;

namespace GalraLio.MyGym.Logic.Storables.Views
{
    /// <summary>
    /// The storage building in the city. Its piles of goods show how full the storage is: with
    /// four piles, a storage a third full shows two of them.
    /// </summary>
    public class StorageCityObject : MonoBehaviour
    {
        [SerializeField] protected GameObject[] fillStages = new GameObject[0];

        public void OnStorageUpdated(float capacityRatio)
        {
            int shown = Mathf.CeilToInt(Mathf.Clamp01(capacityRatio) * fillStages.Length);
            for (int i = 0; i < fillStages.Length; i++)
                fillStages[i].SetActive(i < shown);
        }
    }
}
