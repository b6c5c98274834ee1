/*
 * Applies batches of floor and wall paint changes to the club room's blocks, skipping any change
 * whose block is not found. It requests a save once per batch, after all changes, even when the
 * batch is empty.
 */
using System.Collections.Generic;
using System.Linq;
using GalraLio.MyGym.Core.Strange.Signals;
using GalraLio.MyGym.Data.Room;
using GalraLio.MyGym.Logic.Core.Saves;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using GalraLio.MyGym.View.Rooms.BlockGridRoom.Walls;

namespace GalraLio.MyGym.Logic.Rooms.Types
{
    public class ClubRoom : Room {

        [Inject] public SaveRequested SaveRequested { get; set; }

        public ClubRoom(IRoomSetupDataInfo rsdi, RoomData data) : base(rsdi, data) {}

        public override void CommitFloorChanges(List<FloorPaintStep> changes)
        {
            foreach (var change in changes)
            {
                var coords = change.Coordinates;
                // Matches the block whose Index equals the view's index for these room-wide
                // coordinates. The modulo below turns them into tile coordinates inside that
                // block: with 4 floor tiles per block, (9, 6) becomes (1, 2).
                var
                    b = Blocks.FirstOrDefault(
                        roomBlock => roomBlock.Index == RoomManager.GetView(Type).GetBlockIndex(coords));
                if (b != null)
                {
                    var localCoords = new RoomCoordinates(coords.x % SetupData.FloorTilesCount, coords.y % SetupData.FloorTilesCount);
                    b.PaintFloor(localCoords, change.To.Id);
                }
            }
            
            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }

        public override void CommitWallChanges(List<WallPaintStep> changes)
        {
            foreach (var change in changes)
            {
                var sId = change.Sector.Id;
                var coords = sId.RoomBlock;
                // Wall sectors carry block coordinates, which are converted to a spiral index to
                // find the block.
                var id = coords.ToSpiralBlockIndex(SetupData.maxSizeInBlocks);
                var b = Blocks.FirstOrDefault(roomBlock => roomBlock.Index == id);
                if (b == null)
                {
                    continue;
                }

                b.PaintWall(change.Sector, change.To.Id);
            }

            SaveRequested.Dispatch(SaveType.OnThisFrame);
        }
    }
}
