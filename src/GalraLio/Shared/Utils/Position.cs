using System;

namespace GalraLio.Shared.Utils
{
    /// <summary>
    /// A cell of a grid by column and row, and a step between cells; the row grows upwards.
    /// </summary>
    public struct Position : IEquatable<Position>
    {
        public readonly int Column;
        public readonly int Row;

        public Position(int column, int row)
        {
            Column = column;
            Row = row;
        }

        public static Position operator +(Position a, Position b)
        {
            return new Position(a.Column + b.Column, a.Row + b.Row);
        }

        /// <summary>
        /// The step turned clockwise by the rotation, e.g. up (0, 1) by 90 degrees is right (1, 0).
        /// </summary>
        public Position RotateBy(Rotation rotation)
        {
            switch (rotation)
            {
                case Rotation.By90Clockwise: return new Position(Row, -Column);
                case Rotation.By180Clockwise: return new Position(-Column, -Row);
                case Rotation.By270Clockwise: return new Position(-Row, Column);
                default: return this;
            }
        }

        public bool Equals(Position other)
        {
            return Column == other.Column && Row == other.Row;
        }

        public override bool Equals(object obj)
        {
            return obj is Position other && Equals(other);
        }

        public override int GetHashCode()
        {
            return (Column * 397) ^ Row;
        }

        public override string ToString()
        {
            return $"[{Column}, {Row}]";
        }
    }
}
