/*
 * Describes a placement outcome as an occupation state plus floor and wall occupation positions
 * and oriented sizes in room coordinates. IsValid and HasOccupation sort the state into groups,
 * while equality and inequality look at the state alone.
 */
using GalraLio.MyGym.Data.Room;

namespace GalraLio.MyGym.View.Rooms
{
    public struct PlacementResult
    {
        public enum OccupationState
        {
            NoOccupation,
            Invalid,
            OccupiesFloor,
            OccupiesWall,
            OccupiesFloorAndWall
        }

        public OccupationState State
        {
            get;
            private set;
        }

        public RoomCoordinates OccupationMapPosition
        {
            get;
            private set;
        }

        public RoomCoordinates OccupationMapOrientedSize
        {
            get;
            private set;
        }

        public RoomCoordinates WallOccupationMapPosition
        {
            get;
            private set;
        }

        public RoomCoordinates WallOccupationMapOrientedSize
        {
            get;
            private set;
        }

        /// <summary>
        /// Every coordinate becomes a default-constructed RoomCoordinates, so only State carries
        /// information in a result built this way.
        /// </summary>
        public PlacementResult(OccupationState state)
        {
            State = state;
            OccupationMapPosition = new RoomCoordinates();
            OccupationMapOrientedSize = new RoomCoordinates();
            WallOccupationMapPosition = new RoomCoordinates();
            WallOccupationMapOrientedSize = new RoomCoordinates();
        }

        public PlacementResult(
            OccupationState state, RoomCoordinates occupationMapPosition,
            RoomCoordinates occupationMapOrientedSize, RoomCoordinates wallOccupationMapPosition,
            RoomCoordinates wallOccupationMapOrientedSize)
        {
            State = state;
            OccupationMapPosition = occupationMapPosition;
            OccupationMapOrientedSize = occupationMapOrientedSize;
            WallOccupationMapPosition = wallOccupationMapPosition;
            WallOccupationMapOrientedSize = wallOccupationMapOrientedSize;
        }

        /// <summary>
        /// NoOccupation still counts as valid here; only the Invalid state makes this false.
        /// </summary>
        public bool IsValid
        {
            get
            {
                return State != OccupationState.Invalid;
            }
        }

        /// <summary>
        /// True for the three occupying states; false for both NoOccupation and Invalid, so a
        /// result can be valid without occupying anything.
        /// </summary>
        public bool HasOccupation
        {
            get
            {
                return 
                    State == OccupationState.OccupiesFloor ||
                    State == OccupationState.OccupiesWall ||
                    State == OccupationState.OccupiesFloorAndWall;
            }
        }

        /// <summary>
        /// Null or any object that is not a PlacementResult gives false; otherwise the == operator
        /// decides, so two results with the same state but different coordinates are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is PlacementResult))
            {
                return false;
            }

            var result = (PlacementResult)obj;
            return result == this;
        }

        /// <summary>
        /// Combines by XOR the hash of the state with the hashes of all four coordinate values.
        /// </summary>
        public override int GetHashCode()
        {
            return State.GetHashCode() ^
                OccupationMapPosition.GetHashCode() ^ OccupationMapOrientedSize.GetHashCode() ^
                WallOccupationMapPosition.GetHashCode() ^ WallOccupationMapOrientedSize.GetHashCode();
        }

        /// <summary>
        /// Compares State only; positions and oriented sizes play no part.
        /// </summary>
        public static bool operator == (PlacementResult p1, PlacementResult p2)
        {
            return p1.State == p2.State;
        }

        public static bool operator != (PlacementResult p1, PlacementResult p2)
        {
            return p1.State != p2.State;
        }
    }
}
