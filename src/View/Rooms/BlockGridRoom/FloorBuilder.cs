using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    /// <summary>
    /// Lays the floor tiles of a block-grid room as images on its floor canvas. A tile (x, y)
    /// lies at x and y tile widths along the room's negative x and z axes from the room's origin
    /// (see BlockGridRoomView.GetFloorCoordinates). In Batch mode the paints are recorded until
    /// Commit hands them over or Revert undoes them; Instant mode records nothing.
    /// </summary>
    public class FloorBuilder : IFloorBuilder
    {
        private readonly Canvas floorCanvas;
        private readonly RoomConductor roomConductor;
        private readonly Vector3 origin;
        private readonly Dictionary<RoomCoordinates, Image> tiles = new Dictionary<RoomCoordinates, Image>();
        private readonly Dictionary<RoomCoordinates, Sprite> sprites = new Dictionary<RoomCoordinates, Sprite>();
        private readonly List<FloorPaintStep> stage = new List<FloorPaintStep>();

        public FloorBuilder(Canvas floorCanvas, RoomConductor roomConductor, Vector3 origin)
        {
            this.floorCanvas = floorCanvas;
            this.roomConductor = roomConductor;
            this.origin = origin;
        }

        public FloorBuilderModeType Mode { get; set; } = FloorBuilderModeType.Batch;

        public RoomCoordinates SelectedTile { get; private set; } = RoomCoordinates.InvalidPosition;

        private float TileWorldSize
        {
            get
            {
                var setup = roomConductor.RoomSetupDataInfo;
                return setup.blockSize * roomConductor.coordsMapper.cellSize / Mathf.Max(1, setup.FloorTilesCount);
            }
        }

        /// <summary>
        /// Removes every tile and forgets the paints and the selection.
        /// </summary>
        public void Reset()
        {
            foreach (var tile in tiles.Values.Where(tile => tile != null))
            {
                Object.Destroy(tile.gameObject);
            }

            tiles.Clear();
            sprites.Clear();
            stage.Clear();
            SelectedTile = RoomCoordinates.InvalidPosition;
        }

        /// <summary>
        /// Does nothing when the tile already shows that sprite.
        /// </summary>
        public void PaintTile(RoomCoordinates coordinates, Identifiable<Sprite> floor, bool animate = false)
        {
            sprites.TryGetValue(coordinates, out var previous);
            if (previous == floor.Thing && tiles.ContainsKey(coordinates))
            {
                return;
            }

            if (Mode == FloorBuilderModeType.Batch)
            {
                stage.Add(new FloorPaintStep(coordinates, previous, floor));
            }

            sprites[coordinates] = floor.Thing;
            var tile = GetOrCreateTile(coordinates);
            tile.sprite = floor.Thing;
            if (animate)
            {
                tile.transform.DOPunchScale(tile.transform.localScale * 0.1f, 0.35f).SetEase(Ease.OutExpo);
            }
        }

        public void Select(RoomCoordinates tile)
        {
            SelectedTile = tile;
        }

        /// <summary>
        /// Hands over the recorded steps and clears them.
        /// </summary>
        public List<FloorPaintStep> Commit()
        {
            var result = stage.ToList();
            stage.Clear();
            return result;
        }

        /// <summary>
        /// Undoes the recorded steps, newest first; a tile that had no sprite is left bare again.
        /// </summary>
        public void Revert()
        {
            foreach (var step in Enumerable.Reverse(stage))
            {
                if (step.From == null) sprites.Remove(step.Coordinates);
                else sprites[step.Coordinates] = step.From;
                GetOrCreateTile(step.Coordinates).sprite = step.From;
            }

            stage.Clear();
        }

        /// <summary>
        /// Makes the missing tile objects of the painted tiles (after the canvas was cleared).
        /// </summary>
        public void Build()
        {
            foreach (var pair in sprites.ToList())
            {
                GetOrCreateTile(pair.Key).sprite = pair.Value;
            }
        }

        private Image GetOrCreateTile(RoomCoordinates coordinates)
        {
            if (tiles.TryGetValue(coordinates, out var tile) && tile != null)
            {
                return tile;
            }

            var tileObject = new GameObject($"Tile {coordinates.x}_{coordinates.y}");
            tileObject.transform.SetParent(floorCanvas != null ? floorCanvas.transform : null, false);
            float size = TileWorldSize;
            tileObject.transform.position = origin + new Vector3(-coordinates.x * size, 0f, -coordinates.y * size);
            tile = tileObject.AddComponent<Image>();
            tiles[coordinates] = tile;
            return tile;
        }
    }
}
