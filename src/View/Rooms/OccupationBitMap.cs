using System;

namespace GalraLio.MyGym.View.Rooms
{
    /// <summary>
    /// One bit per cell of a sizeX by sizeY grid. Areas are given by origin and size; the cells of
    /// an area that fall outside the grid count as not set.
    /// </summary>
    public class OccupationBitMap
    {
        private bool[] bits;

        public OccupationBitMap(int sizeX, int sizeY)
        {
            Resize(sizeX, sizeY);
        }

        public int sizeX { get; private set; }

        public int sizeY { get; private set; }

        /// <summary>
        /// Keeps the bits of the cells the old and new grids share.
        /// </summary>
        public void Resize(int newSizeX, int newSizeY)
        {
            newSizeX = Math.Max(0, newSizeX);
            newSizeY = Math.Max(0, newSizeY);
            var newBits = new bool[newSizeX * newSizeY];
            for (int x = 0; x < Math.Min(sizeX, newSizeX); x++)
            {
                for (int y = 0; y < Math.Min(sizeY, newSizeY); y++)
                {
                    newBits[y * newSizeX + x] = bits[y * sizeX + x];
                }
            }

            bits = newBits;
            sizeX = newSizeX;
            sizeY = newSizeY;
        }

        public void Reset(bool value)
        {
            for (int i = 0; i < bits.Length; i++)
            {
                bits[i] = value;
            }
        }

        public void Set(int x, int y, int width, int height, bool value)
        {
            for (int i = Math.Max(0, x); i < Math.Min(sizeX, x + width); i++)
            {
                for (int j = Math.Max(0, y); j < Math.Min(sizeY, y + height); j++)
                {
                    bits[j * sizeX + i] = value;
                }
            }
        }

        public bool IsAnyOccupied(int x, int y, int width, int height)
        {
            for (int i = Math.Max(0, x); i < Math.Min(sizeX, x + width); i++)
            {
                for (int j = Math.Max(0, y); j < Math.Min(sizeY, y + height); j++)
                {
                    if (bits[j * sizeX + i])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// True when every cell of the area is set; an area reaching outside the grid is not.
        /// </summary>
        public bool IsAllOccupied(int x, int y, int width, int height)
        {
            for (int i = x; i < x + width; i++)
            {
                for (int j = y; j < y + height; j++)
                {
                    if (i < 0 || j < 0 || i >= sizeX || j >= sizeY || !bits[j * sizeX + i])
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
