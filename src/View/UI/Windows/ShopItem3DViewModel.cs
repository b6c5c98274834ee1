/*
 * Shop item view model that adds a 3D preview. Assigning Mesh loads a prefab from Unity resources
 * and publishes it through PreviewPrefab. If no asset is found, it falls back to a cube.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityWeld.Binding;

namespace GalraLio.MyGym.View.UI.Windows
{
    public class ShopItem3DViewModel : ShopItemViewModel
    {
        private GameObject previewPrefab;

        [Binding]
        public GameObject PreviewPrefab
        {
            get { return previewPrefab; }
            set
            {
                // Skipping equal values keeps bound views from reacting to assignments that change
                // nothing.
                if (object.Equals(previewPrefab, value)) return;
                previewPrefab = value;
                OnPropertyChanged(nameof(this.PreviewPrefab));
            }
        }

        [Binding]
        public virtual bool PreviewActive { get; }

        /// <summary>
        /// Set mesh name without extension
        /// </summary>
        public string Mesh
        {
            set
            {
                // A value of "Bench" is looked up at "UI/EquipmentUI3dPrefabs/Bench";
                // Resources.Load returns null when no asset exists at that path.
                var meshPath = $"UI/EquipmentUI3dPrefabs/{value}";
                PreviewPrefab = Resources.Load<GameObject>(meshPath);
                if (PreviewPrefab == null)
                {
                    Debug.LogError(
                        $"Can't load mesh for ShopItem3DViewModel. No object with path '{meshPath}' exists. I will show cube instead.");
                    // CreatePrimitive makes a new cube object in the scene. On a failed load
                    // PreviewPrefab changes twice, first to null and then to the cube, so two
                    // notifications are raised.
                    PreviewPrefab = GameObject.CreatePrimitive(PrimitiveType.Cube);
                }
            }
        }
    }
}
