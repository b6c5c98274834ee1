using GalraLio.InspectorHelpers;
using UnityEngine;

namespace GalraLio.MyGym.View.PrefabResources
{
	/// <summary>
	/// Prefab resource containing array of GameObjects to hold as reference.
	/// </summary>
	[DisallowMultipleComponent]
	[AddComponentMenu("Kingdom/View/Prefab Resources/GameObject Array")]
	public class GameObjectsArray : MonoBehaviour
	{
		/// <summary>
		/// ReorderableList comes from GalraLio.InspectorHelpers.
		/// </summary>
		[ReorderableList]
		public GameObject[] array;
	}
}
