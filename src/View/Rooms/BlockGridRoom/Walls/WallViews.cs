using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    /// <summary>
    /// The frame shown around the wall sector being painted.
    /// </summary>
    public class WallSelectionBorder : MonoBehaviour
    {
        public bool IsVisible
        {
            get => gameObject.activeSelf;
            set => gameObject.SetActive(value);
        }
    }

    /// <summary>
    /// Draws a wall sector's sprite (tiled over its renderer); the sprite goes to the object's
    /// SpriteRenderer.
    /// </summary>
    public class TiledSpriteRenderer : MonoBehaviour
    {
        [SerializeField] private Sprite currentSprite;

        public Sprite sprite => currentSprite;

        public void SetSprite(Sprite newSprite)
        {
            currentSprite = newSprite;
            var spriteRenderer = GetComponent<SpriteRenderer>();
            if (spriteRenderer != null)
            {
                spriteRenderer.sprite = newSprite;
            }
        }
    }
}
