using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalraLio.MyGym.Core.Content;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using UnityEngine;

namespace GalraLio.MyGym.Data.Room
{
    /// <summary>
    /// An unlocked block of a block-grid room with the floor and wall paints laid on it. Tile id 0
    /// (and a wall sector without an entry) means unpainted: the view's default sprite is shown.
    /// PrepareResources loads the sprites of the painted ids so the view can read them at once.
    /// </summary>
    public class RoomBlock
    {
        public const int UnpaintedId = 0;

        private readonly RoomCoordinates floorSize;
        private readonly int[] floorTiles;
        private readonly Dictionary<int, int> walls;

        private readonly Dictionary<int, Sprite> floorSprites = new Dictionary<int, Sprite>();
        private readonly Dictionary<int, Sprite> wallSprites = new Dictionary<int, Sprite>();
        private IResourcesProvider resourcesProvider;

        public RoomBlock(int index, RoomCoordinates floorSize)
        {
            Index = index;
            this.floorSize = floorSize;
            floorTiles = new int[floorSize.GetSquare()];
            walls = new Dictionary<int, int>();
        }

        /// <summary>
        /// A saved tile list of another length (the tile count changed) is copied as far as it
        /// fits.
        /// </summary>
        public RoomBlock(RoomBlockData save, RoomCoordinates floorSize) : this(save.index, floorSize)
        {
            if (save.floorTiles != null)
            {
                System.Array.Copy(save.floorTiles, floorTiles, Mathf.Min(save.floorTiles.Length, floorTiles.Length));
            }

            if (save.walls != null)
            {
                walls = new Dictionary<int, int>(save.walls);
            }
        }

        public int Index { get; }

        public RoomBlockData Serialize()
        {
            return new RoomBlockData
            {
                index = Index,
                floorTiles = (int[])floorTiles.Clone(),
                walls = new Dictionary<int, int>(walls)
            };
        }

        public async Task PrepareResources(IResourcesProvider provider)
        {
            resourcesProvider = provider;
            foreach (int id in floorTiles.Where(id => id != UnpaintedId).Distinct().ToList())
            {
                await LoadFloorSprite(id);
            }

            foreach (int id in walls.Values.Distinct().ToList())
            {
                await LoadWallSprite(id);
            }
        }

        /// <summary>
        /// Coordinates are local to the block; null for an unpainted tile or one outside it.
        /// </summary>
        public Sprite GetFloorSprite(RoomCoordinates localCoords)
        {
            if (!localCoords.IsInConstraints(floorSize))
            {
                return null;
            }

            return floorSprites.TryGetValue(floorTiles[TileIndex(localCoords)], out var sprite) ? sprite : null;
        }

        public Sprite GetWallSprite(WallSector sector)
        {
            if (walls.TryGetValue(sector.Id.SerializedValue(), out int id) && wallSprites.TryGetValue(id, out var sprite))
            {
                return sprite;
            }

            return null;
        }

        public void PaintFloor(RoomCoordinates localCoords, int floorId)
        {
            if (!localCoords.IsInConstraints(floorSize))
            {
                return;
            }

            floorTiles[TileIndex(localCoords)] = floorId;
            if (!floorSprites.ContainsKey(floorId) && resourcesProvider != null)
            {
                _ = LoadFloorSprite(floorId);
            }
        }

        public void PaintWall(WallSector sector, int wallId)
        {
            walls[sector.Id.SerializedValue()] = wallId;
            if (!wallSprites.ContainsKey(wallId) && resourcesProvider != null)
            {
                _ = LoadWallSprite(wallId);
            }
        }

        private int TileIndex(RoomCoordinates localCoords)
        {
            return localCoords.y * floorSize.x + localCoords.x;
        }

        private async Task LoadFloorSprite(int id)
        {
            if (resourcesProvider.FloorExists(id))
            {
                floorSprites[id] = await resourcesProvider.GetFloorSpriteAsync(id);
            }
        }

        private async Task LoadWallSprite(int id)
        {
            if (resourcesProvider.WallExists(id))
            {
                wallSprites[id] = await resourcesProvider.GetWallSpriteAsync(id);
            }
        }
    }
}
