using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.UI
{
    /// <summary>
    /// Preview of a wall paint and a floor: each part shows its sprite, or hides when given none.
    /// </summary>
    public class ShopScrollViewItemWallFloor : MonoBehaviour
    {
        [SerializeField] protected Image wall;
        [SerializeField] protected Image floor;

        public void SetSprites(Sprite wallSprite, Sprite floorSprite)
        {
            wall.gameObject.SetActive(wallSprite != null);
            wall.sprite = wallSprite;
            floor.gameObject.SetActive(floorSprite != null);
            floor.sprite = floorSprite;
        }
    }
}
