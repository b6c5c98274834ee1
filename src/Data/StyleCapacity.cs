namespace GalraLio.MyGym.Data
{
    /// <summary>
    /// One row of the "style" table: the style points a room needs to reach a style level. Rows
    /// are read in ascending order.
    /// </summary>
    public class StyleCapacity
    {
        public int level;

        public int stylePoints;
    }
}
