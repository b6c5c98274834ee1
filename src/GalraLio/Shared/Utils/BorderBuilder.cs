/*
 * Turns a grid of used and empty cells into a list of border pieces, each holding a piece type, a
 * rotation and a cell position. Create pads the grid with a ring of empty cells. CreateInternal
 * then tests the neighbours of every original cell under four rotations and appends each matching
 * piece to the shared result list. The padded grid and the result list live in fields, so one
 * Create call must finish before another starts on the same instance. BorderSector is the
 * immutable piece record, compared by value.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace GalraLio.Shared.Utils {
    public class BorderBuilder {
        private bool[,] usedCells;
        private List<BorderSector> result;
        private bool fillBack = false; // fills both Back and Border sectors

        // Constructor
        public BorderBuilder() {
        }

        /// <summary>
        /// A null grid throws on GetLength; a 0×0 grid yields an empty list. Example: a single used
        /// cell pads to 3×3 with only the centre set. Its top, left, bottom and bottom-left
        /// neighbours are empty under every rotation, so each rotation adds a Full and an
        /// OuterCorner piece, giving eight pieces at (0, 0).
        /// </summary>
        public List<BorderSector> Create(bool[,] cells) {
            bool[,] grid = AddEmptyCellsAround(cells);
            result = new List<BorderSector>();
            CreateInternal(grid);
            return result;
        }

        /// <summary>
        /// Appends to result, so Create must have allocated the list before this runs.
        /// </summary>
        void AddToTexture(BorderType type, Rotation rotation, Position pos) {
            result.Add(new BorderSector(type, pos, rotation));
        }

        void CreateInternal(bool[,] cells) {
            usedCells = cells;
            int rows = cells.GetLength(0);
            int cols = cells.GetLength(1);

            if (fillBack) {
                for (int y = 1; y < cols - 1; ++y) {
                    for (int x = 1; x < rows - 1; ++x) {
                        Position columnRow = new Position(x, y);
                        Position ofs = new Position(-1, -1);

                        if (IsUsed(columnRow)) {
                            AddToTexture(BorderType.Back, Rotation.Absent, columnRow + ofs);
                        }
                    }
                }
            }

            // Only inner cells are visited, so every one-step neighbour, diagonals included, stays
            // inside the padded array. Without the padding, edge cells would index out of range.
            for (int y = 1; y < cols - 1; ++y) {
                for (int x = 1; x < rows - 1; ++x) {
                    Position columnRow = new Position(x, y);
                    // Subtracting one in each axis undoes the padding, so reported positions refer
                    // to the caller's grid.
                    Position ofs = new Position(-1, -1);
                    Position vtop = new Position(0, 1);
                    Position vbottom = new Position(0, -1);
                    Position vright = new Position(1, 0);
                    Position vleft = new Position(-1, 0);

                    Rotation[] rotations = {
                        Rotation.Absent,
                        Rotation.By90Clockwise,
                        Rotation.By180Clockwise,
                        Rotation.By270Clockwise
                    };

                    // Rotating the four direction vectors lets one set of rules detect a pattern
                    // facing any of four ways. A single cell can therefore produce several pieces.
                    foreach (var rot in rotations) {
                        Position dirTop = vtop.RotateBy(rot);
                        Position dirRight = vright.RotateBy(rot);
                        Position dirLeft = vleft.RotateBy(rot);
                        Position dirBottom = vbottom.RotateBy(rot);

                        // An inner corner is added where the left and bottom neighbours are used
                        // but the diagonal between them is empty. The used-cell branch repeats
                        // this test, so it fires whatever this cell holds.
                        if (IsEmpty(columnRow)) {
                            if (IsUsed(columnRow + dirLeft) && IsEmpty(columnRow + dirLeft + dirBottom) &&
                                IsUsed(columnRow + dirBottom)) {
                                AddToTexture(BorderType.InnerCorner, rot, columnRow + ofs);
                            }
                        } else {
                            // The Full, gap and corner tests are independent, so several pieces
                            // can be added for one cell and rotation.
                            if (IsEmpty(columnRow + dirTop))
                                AddToTexture(BorderType.Full, rot, columnRow + ofs);

                            if (IsEmpty(columnRow + dirTop) && IsEmpty(columnRow + dirRight + dirTop) &&
                                IsUsed(columnRow + dirRight))
                                AddToTexture(BorderType.GapRight, rot, columnRow + ofs);

                            if (IsEmpty(columnRow + dirTop) && IsEmpty(columnRow + dirLeft + dirTop) &&
                                IsUsed(columnRow + dirLeft))
                                AddToTexture(BorderType.GapLeft, rot, columnRow + ofs);

                            if (IsEmpty(columnRow + dirBottom) && IsEmpty(columnRow + dirLeft + dirBottom) &&
                                IsEmpty(columnRow + dirLeft))
                                AddToTexture(BorderType.OuterCorner, rot, columnRow + ofs);

                            if (IsUsed(columnRow + dirLeft) && IsEmpty(columnRow + dirLeft + dirBottom) &&
                                IsUsed(columnRow + dirBottom))
                                AddToTexture(BorderType.InnerCorner, rot, columnRow + ofs);
                        }
                    }
                }
            }
        }

        bool IsEmpty(Position pos) {
            return !usedCells[pos.Column, pos.Row];
        }

        bool IsUsed(Position pos) {
            return usedCells[pos.Column, pos.Row];
        }

        /// <summary>
        /// Copies the input into the middle of a new array that is two larger in each dimension;
        /// the outer ring stays false, meaning empty.
        /// </summary>
        [Pure]
        bool[,] AddEmptyCellsAround(bool[,] cells) {
            int rows = cells.GetLength(0);
            int cols = cells.GetLength(1);
            bool[,] ret = new bool[rows + 2, cols + 2];
            for (int r = 0; r < rows; r++) {
                for (int c = 0; c < cols; c++) {
                    ret[r + 1, c + 1] = cells[r, c];
                }
            }

            return ret;
        }
    }

    public struct BorderSector : IEquatable<BorderSector> {
        public readonly BorderType Type;
        public readonly Position Position;
        public readonly Rotation Rotation;

        public BorderSector(BorderType type, Position position, Rotation rotation) {
            Type = type;
            Position = position;
            Rotation = rotation;
        }

        public override string ToString() {
            return string.Format("{0}/{1} at {2}", Type, Rotation, Position);
        }

        public bool Equals(BorderSector other) {
            return Type == other.Type && Position.Equals(other.Position) && Rotation == other.Rotation;
        }

        public override bool Equals(object obj) {
            if (ReferenceEquals(null, obj))
                return false;

            return obj is BorderSector && Equals((BorderSector) obj);
        }

        /// <summary>
        /// unchecked lets the multiplication by 397 wrap on overflow instead of throwing in a
        /// checked context.
        /// </summary>
        public override int GetHashCode() {
            unchecked {
                var hashCode = (int) Type;
                hashCode = (hashCode * 397) ^ Position.GetHashCode();
                hashCode = (hashCode * 397) ^ (int) Rotation;
                return hashCode;
            }
        }

        public static bool operator ==(BorderSector left, BorderSector right) {
            return left.Equals(right);
        }

        public static bool operator !=(BorderSector left, BorderSector right) {
            return !left.Equals(right);
        }
    }
}
