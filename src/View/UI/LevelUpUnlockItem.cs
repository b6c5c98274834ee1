/*
 * Shows one reward of a level-up list in one form at a time: a 3D model loaded from Resources, an
 * expand or capacity marker, a coin amount, a plain icon, a resource icon with a count, or an
 * interior wall or floor sprite. Every setter, SetResource and EnableAsInteriorItem first call
 * HideAll and then turn on only their own child. Awake looks up the named children these rely on,
 * so none of them should run before it.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using GalraLio.MyGym.Logic.Shop.Items;
using GalraLio.MyGym.View.UI.Base;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    public class LevelUpUnlockItem : UIBaseViewListItem
    {
        [SerializeField] [EditorAssigned] private Image image;

        /// <summary>
        /// Prefab for the wall and floor preview; EnableAsInteriorItem reads a
        /// ShopScrollViewItemWallFloor component from it.
        /// </summary>
        public GameObject wallFloorItemPrefab;

        private GameObject expand;
        private GameObject capacity;

        /// <summary>
        /// Current 3D model, replaced each time prefabName is set.
        /// </summary>
        private GameObject item3d;
        /// <summary>
        /// Created on the first interior item and reused afterwards.
        /// </summary>
        private GameObject itemWallFloor;
        private ShopScrollViewItemWallFloor wallFloor;

        private GameObject coinsGO;
        private GameObject resourcesGO;


        public string prefabName
        {
            set
            {
                HideAll();
                load3dPrefab(value);
            }
        }

        public bool expandOn
        {
            set
            {
                HideAll();
                // Setting false leaves everything hidden, since HideAll runs first.
                expand.SetActive(value);
            }
        }

        public bool capacityOn
        {
            set
            {
                HideAll();
                capacity.SetActive(value);
            }
        }

        public int coins
        {
            set
            {
                HideAll();
                setCoins(value);
            }
        }

        public Sprite icon
        {
            set
            {
                HideAll();
                setIcon(value);
            }
        }

        private void setIcon(Sprite value)
        {
            image.gameObject.SetActive(true);
            image.sprite = value;
        }

        // Use this for initialization
        private void Awake()
        {
            expand = transform.Find("Expand").gameObject;
            capacity = transform.Find("Capacity").gameObject;
            coinsGO = transform.Find("Coins").gameObject;
            resourcesGO = transform.Find("Resources").gameObject;
        }

        /// <summary>
        /// HideAll runs before the sprite is awaited and the wall-floor object appears only after,
        /// so the item stays blank while the sprite loads. A floor item passes its sprite as the
        /// second argument to SetSprites; any other interior item passes it as the first.
        /// </summary>
        public async Task EnableAsInteriorItem(InteriorShopItem item)
        {
            HideAll();
            
            if(itemWallFloor == null)
            {
                itemWallFloor = Instantiate(wallFloorItemPrefab);
                itemWallFloor.transform.SetParent(transform, false);
                itemWallFloor.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                itemWallFloor.name = "WallFloor";

                wallFloor = itemWallFloor.GetComponent<ShopScrollViewItemWallFloor>();
            }
            
            var sprite = await item.GetSprite();

            itemWallFloor.SetActive(true);
            
            if(item is FloorShopItem)
                wallFloor.SetSprites(null, sprite);
            else
                wallFloor.SetSprites(sprite, null);
        }
        
        private void HideAll()
        {
            expand.SetActive(false);
            capacity.SetActive(false);
            coinsGO.SetActive(false);
            resourcesGO.SetActive(false);
            image.gameObject.SetActive(false);
            // These two children exist only after their first use.
            if(item3d != null)
                item3d.SetActive(false);
            if(itemWallFloor != null)
                itemWallFloor.SetActive(false);
        }
        
        private void setCoins(int value)
        {
            coinsGO.SetActive(true);

            Transform coinTxt = coinsGO.transform.Find("CoinsTxt");
            // The amount gets a plus sign, so 5 shows as +5.
            coinTxt.GetComponent<Text>().text = "+" + value;
        }

        public void SetResource(Sprite icon, int count)
        {
            HideAll();
            resourcesGO.SetActive(true);
            // The icon goes on the Image of the Resources object itself and the count on the first
            // Text under it.
            var resourceImage = resourcesGO.GetComponent<Image>();
            resourceImage.sprite = icon;
            resourcesGO.transform.GetComponentInChildren<Text>().text = "+" + count;
        }

        private void load3dPrefab(string itemPrefab)
        {
            // An empty name logs an error and leaves the item hidden.
            if(itemPrefab.Length > 0)
            {
                var fullPath = "UI/EquipmentUI3dPrefabs/" + itemPrefab;
                GameObject prefab = Resources.Load<GameObject>(fullPath);
                if(prefab == null)
                {
                    Debug.LogError(string.Format("LevelUpUnlockItem : can't load prefab '{0}' from resources", fullPath));
                    return;
                }

                // The old model is destroyed only once the new prefab has loaded; a failed load
                // keeps it, hidden.
                if(item3d != null)
                {
                    GameObject.DestroyObject(item3d);
                }

                item3d = GameObject.Instantiate(prefab);
                item3d.SetActive(true);
                item3d.transform.SetParent(transform, false);
                item3d.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            else
            {
                Debug.LogError("LevelUpUnlockItem : no prefab name");
            }
        }
    }
}
