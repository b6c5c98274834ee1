using System;
using System.Collections.Generic;
using GalraLio.MyGym.View.Rooms.BlockGridRoom;
using UnityEngine;

namespace GalraLio.MyGym.Data.Room
{
    /// <summary>
    /// Integer cell coordinates on a room's floor grid (x = column, y = row). Also used for sizes in
    /// cells and for block coordinates of block-grid rooms.
    /// </summary>
    [Serializable]
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.Fields)]
    public struct RoomCoordinates : IEquatable<RoomCoordinates>
    {
        public int x;
        public int y;

        public RoomCoordinates(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static RoomCoordinates Zero => new RoomCoordinates(0, 0);

        public static RoomCoordinates One => new RoomCoordinates(1, 1);

        /// <summary>
        /// Lies left of and below every room, so IsValid is false for it.
        /// </summary>
        public static RoomCoordinates InvalidPosition => new RoomCoordinates(-1, -1);

        /// <summary>
        /// A position inside a room: neither coordinate is negative.
        /// </summary>
        public bool IsValid => x >= 0 && y >= 0;

        /// <summary>
        /// A size that covers at least one cell.
        /// </summary>
        public bool IsValidSize => x > 0 && y > 0;

        /// <summary>
        /// The size turned by a quarter: width and depth swapped.
        /// </summary>
        public RoomCoordinates SizeRotated => new RoomCoordinates(y, x);

        /// <summary>
        /// The size for a heading: odd headings (a quarter or three quarters turned) swap the sides.
        /// </summary>
        public RoomCoordinates GetOrientedSize(int heading)
        {
            return (heading & 1) == 0 ? this : SizeRotated;
        }

        public int GetSquare()
        {
            return x * y;
        }

        /// <summary>
        /// True when this cell lies inside an area of the given size starting at (0, 0).
        /// </summary>
        public bool IsInConstraints(RoomCoordinates size)
        {
            return x >= 0 && y >= 0 && x < size.x && y < size.y;
        }

        /// <summary>
        /// True when a footprint of objectSize placed at this cell lies wholly inside an area of
        /// areaSize starting at (0, 0).
        /// </summary>
        public bool IsInConstraints(RoomCoordinates objectSize, RoomCoordinates areaSize)
        {
            return x >= 0 && y >= 0 && x + objectSize.x <= areaSize.x && y + objectSize.y <= areaSize.y;
        }

        /// <summary>
        /// The adjacent cell on that side: North is +y, East is +x, South is -y, West is -x; the
        /// diagonals combine two of them.
        /// </summary>
        public RoomCoordinates GetNeighbour(BlockSide side)
        {
            switch (side)
            {
                case BlockSide.North: return new RoomCoordinates(x, y + 1);
                case BlockSide.NorthEast: return new RoomCoordinates(x + 1, y + 1);
                case BlockSide.East: return new RoomCoordinates(x + 1, y);
                case BlockSide.SouthEast: return new RoomCoordinates(x + 1, y - 1);
                case BlockSide.South: return new RoomCoordinates(x, y - 1);
                case BlockSide.SouthWest: return new RoomCoordinates(x - 1, y - 1);
                case BlockSide.West: return new RoomCoordinates(x - 1, y);
                case BlockSide.NorthWest: return new RoomCoordinates(x - 1, y + 1);
                default: return this;
            }
        }

        /// <summary>
        /// True for the eight cells around this one (not for the cell itself).
        /// </summary>
        public bool IsNeighbourTo(RoomCoordinates other)
        {
            return Math.Max(Math.Abs(other.x - x), Math.Abs(other.y - y)) == 1;
        }

        /// <summary>
        /// The cells of a straight line from the start cell to this one, both included, without
        /// gaps (Bresenham).
        /// </summary>
        public IEnumerable<RoomCoordinates> LineFrom(RoomCoordinates start)
        {
            int x0 = start.x, y0 = start.y;
            int dx = Math.Abs(x - x0), dy = -Math.Abs(y - y0);
            int sx = x0 < x ? 1 : -1, sy = y0 < y ? 1 : -1;
            int error = dx + dy;
            while (true)
            {
                yield return new RoomCoordinates(x0, y0);
                if (x0 == x && y0 == y)
                {
                    yield break;
                }

                int e2 = 2 * error;
                if (e2 >= dy)
                {
                    error += dy;
                    x0 += sx;
                }

                if (e2 <= dx)
                {
                    error += dx;
                    y0 += sy;
                }
            }
        }

        /// <summary>
        /// Index of this block in a grid of the given size when the blocks are numbered in square
        /// shells growing from (0, 0): shell k holds the cells whose larger coordinate is k, walked
        /// from (k, 0) up to (k, k) and back to (0, k). So (0,0) is 0, then (1,0), (1,1), (0,1),
        /// then (2,0), (2,1), (2,2), (1,2), (0,2) and so on; cells outside the size are not
        /// counted. Returns -1 for a cell outside the grid.
        /// </summary>
        public int ToSpiralBlockIndex(RoomCoordinates size)
        {
            if (!IsInConstraints(size))
            {
                return -1;
            }

            int shell = Math.Max(x, y);
            int index = 0;
            // Cells of the inner shells.
            for (int k = 0; k < shell; k++)
            {
                index += ShellCount(k, size);
            }

            // Cells of this shell before this one: first the column x == shell from y = 0 up,
            // then the row y == shell from x = shell - 1 (or the last column) down to 0.
            if (x == shell)
            {
                index += y;
            }
            else
            {
                if (shell < size.x)
                {
                    index += Math.Min(shell + 1, size.y);
                }

                index += Math.Min(shell, size.x) - 1 - x;
            }

            return index;
        }

        private static int ShellCount(int k, RoomCoordinates size)
        {
            int count = 0;
            if (k < size.x)
            {
                count += Math.Min(k + 1, size.y);
            }

            if (k < size.y)
            {
                count += Math.Min(k, size.x);
            }

            return count;
        }

        public static float Distance(RoomCoordinates a, RoomCoordinates b)
        {
            int dx = a.x - b.x;
            int dy = a.y - b.y;
            return (float)Math.Sqrt(dx * dx + dy * dy);
        }

        public static RoomCoordinates Round(float x, float y)
        {
            return new RoomCoordinates(Mathf.RoundToInt(x), Mathf.RoundToInt(y));
        }

        public static RoomCoordinates operator +(RoomCoordinates a, RoomCoordinates b)
        {
            return new RoomCoordinates(a.x + b.x, a.y + b.y);
        }

        public static RoomCoordinates operator -(RoomCoordinates a, RoomCoordinates b)
        {
            return new RoomCoordinates(a.x - b.x, a.y - b.y);
        }

        public static RoomCoordinates operator *(RoomCoordinates a, int factor)
        {
            return new RoomCoordinates(a.x * factor, a.y * factor);
        }

        public static bool operator ==(RoomCoordinates a, RoomCoordinates b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(RoomCoordinates a, RoomCoordinates b)
        {
            return !(a == b);
        }

        public bool Equals(RoomCoordinates other)
        {
            return this == other;
        }

        public override bool Equals(object obj)
        {
            return obj is RoomCoordinates other && this == other;
        }

        public override int GetHashCode()
        {
            return (x * 397) ^ y;
        }

        public override string ToString()
        {
            return $"({x}, {y})";
        }
    }
}
