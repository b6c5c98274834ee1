/*
 * Shows storage pallets as a room fills: every pallet starts hidden, and each storage update shows
 * exactly those whose threshold is at or below the current capacity ratio.
 */
using System;
using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.View
{
	[AddComponentMenu("Kingdom/View/Storage Room View")]
	[DisallowMultipleComponent]
	public class StorageRoomView : MonoBehaviour
	{
		[Serializable]
		public struct PalletInfo
		{
			[Range(0f, 1f)]
			public float capacityRatioToShow;
			
			public GameObject palletObject;
		}
		
		[ReorderableList]
		public PalletInfo[] pallets;

		void Awake()
		{
			foreach (var pallet in pallets) {
				if (pallet.palletObject != null) {
					pallet.palletObject.SetActive(false);
				}
			}
		}

		public void OnStorageUpdated(float capacityRatio)
		{
			if (this.pallets == null)
				return;
			
			foreach (var pallet in pallets) {
				if (pallet.palletObject != null) {
					// Example: with thresholds 0.25 and 0.5, a ratio of 0.3 shows only the first
					// pallet, and dropping to 0.1 hides it again.
					pallet.palletObject.SetActive(capacityRatio >= pallet.capacityRatioToShow);
				}
			}
		}
	}
}
