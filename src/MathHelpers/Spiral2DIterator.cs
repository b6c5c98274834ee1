using System.Collections.Generic;

namespace MathHelpers
{
    public static class Spiral2DIterator
    {
        /// <summary>
        /// Walks the cells of a width x height grid centred on (0, 0) (x from -width/2 to
        /// width - width/2 - 1, y likewise) in a square spiral out from the centre: (0,0), (1,0),
        /// (1,1), (0,1), (-1,1), (-1,0), ... Every cell comes once, nearer cells first.
        /// </summary>
        public static IEnumerable<(int x, int y)> Iterate(int width, int height)
        {
            if (width <= 0 || height <= 0)
                yield break;

            int minX = -(width / 2), maxX = width - width / 2 - 1;
            int minY = -(height / 2), maxY = height - height / 2 - 1;
            int cells = width * height;

            int x = 0, y = 0;
            int dx = 1, dy = 0;
            int legLength = 1;
            int found = 0;

            while (true)
            {
                // Two legs of each length: right, up, then left, down with one step more, and so on.
                for (int leg = 0; leg < 2; leg++)
                {
                    for (int step = 0; step < legLength; step++)
                    {
                        if (x >= minX && x <= maxX && y >= minY && y <= maxY)
                        {
                            yield return (x, y);
                            if (++found == cells)
                                yield break;
                        }

                        x += dx;
                        y += dy;
                    }

                    int turn = dx;
                    dx = -dy;
                    dy = turn;
                }

                legLength++;
            }
        }
    }
}
