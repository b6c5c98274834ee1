/*
 * A paintable wall segment whose sprite is read and set through a TiledSpriteRenderer on the same
 * object. Its Id combines its inspector number with the border passed to InitWith.
 */
using JetBrains.Annotations;
using GalraLio.MyGym.Data.Room;
using GalraLio.Shared.Utils;
using UnityEngine;

namespace GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls
{
    public class WallSector : MonoBehaviour
    {
        [SerializeField, EditorAssigned, Tooltip("Manually set Id to identificate wall sector inside big wall part")]
        protected int number;

        private TiledSpriteRenderer renderer;

        /// <summary>
        /// Default until InitWith runs; PresetWallSector overrides it with a fixed Id.
        /// </summary>
        public virtual WallSectorId Id { get; private set; }

        /// <summary>
        /// Reads the enabled flag of the Renderer on the renderer's object.
        /// </summary>
        public bool IsCurrentlyVisible => renderer.GetComponent<Renderer>().enabled;

        private void Awake()
        {
            renderer = GetComponent<TiledSpriteRenderer>();
        }

        public void InitWith(BorderSector sector)
        {
            Id = new WallSectorId
            {
                Number = number,
                Type = sector.Type,
                Rotation = sector.Rotation,
                RoomBlock = new RoomCoordinates(sector.Position.Column, sector.Position.Row)
            };
        }

        public Sprite Sprite
        {
            get => renderer.sprite;
            set => renderer?.SetSprite(value);
        }
    }

    public struct WallSectorId
    {
        public int Number { get; set; }
        public RoomCoordinates RoomBlock { get;  set; }
        public Rotation Rotation { get;  set; }
        public BorderType Type { get;  set; }

        /// <summary>
        /// Packs Type into bits 0–2, Rotation into bits 3–4 and Number from bit 5 on, leaving
        /// RoomBlock out; for example, Type 1, Rotation 2, Number 3 gives 1|16|96 = 113. The fields
        /// stay separate only while Type &lt; 8 and Rotation &lt; 4.
        /// </summary>
        public int SerializedValue()
        {
            return (int) Type
                   | (int) Rotation << 3
                   | Number << 5;
        }
        
        public override string ToString()
        {
            return $"{Type}/{Rotation} at {RoomBlock}";
        }
    }
}
