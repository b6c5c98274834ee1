using System;
using System.Collections.Generic;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;
using GalraLio.Shared.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom
{
    /// <summary>
    /// What changed between two builds of a block-grid room: blocks whose objects are removed and
    /// blocks built (again).
    /// </summary>
    public class RoomDiff
    {
        public List<RoomCoordinates> RemovedBlocks { get; } = new List<RoomCoordinates>();

        public List<BlockRuntimeData> AddedBlocks { get; } = new List<BlockRuntimeData>();

        public bool AnimationsEnabled { get; set; }
    }

    /// <summary>
    /// Interchangeable prefabs of one room part; a seed picks one, the same seed always the same.
    /// </summary>
    [Serializable]
    public class PrefabWithVariations
    {
        public GameObject[] variations = new GameObject[0];

        /// <summary>
        /// Null when there are none.
        /// </summary>
        public GameObject GetVariation(int seed)
        {
            if (variations == null || variations.Length == 0)
            {
                return null;
            }

            return variations[Math.Abs(seed) % variations.Length];
        }
    }

    /// <summary>
    /// A border piece (block, type and rotation) where no wall may be built.
    /// </summary>
    [Serializable]
    public class BorderSectorInfo
    {
        public int column;
        public int row;
        public BorderType type;
        public Rotation rotation;

        public bool EqualsTo(BorderSector sector)
        {
            return sector.Type == type && sector.Rotation == rotation &&
                   sector.Position.Column == column && sector.Position.Row == row;
        }
    }

    /// <summary>
    /// The expand sign on a locked block next to unlocked ones: tapping it asks to expand into the
    /// block; its preview shows the block the expand would open.
    /// </summary>
    public class UnblockableCell : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField] private GameObject preview;

        public event Action<int> ExpandRequested;

        public int BlockIndex { get; private set; } = -1;

        /// <summary>
        /// Sides on which the block touches unlocked blocks.
        /// </summary>
        public List<BlockSide> OpenSides { get; private set; } = new List<BlockSide>();

        public void Initialize(int blockIndex, List<BlockSide> openSides)
        {
            BlockIndex = blockIndex;
            OpenSides = openSides;
        }

        public void ShowPreview(bool show)
        {
            if (preview != null)
            {
                preview.SetActive(show);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            ExpandRequested?.Invoke(BlockIndex);
        }
    }
}
