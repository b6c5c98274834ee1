using System.Globalization;

namespace GalraLio.MyGym.View
{
    public static class NumberAbbreviation
    {
        private static readonly string[] suffixes = { "K", "M", "B" };

        /// <summary>
        /// Short form for counters: below 1000 the number itself, above it thousands, millions or
        /// billions with one decimal cut off, not rounded up: 1500 gives "1.5K", 12345 gives
        /// "12.3K", 2000000 gives "2M".
        /// </summary>
        public static string ToStringAbbreviation(this int value)
        {
            long abs = value < 0 ? -(long) value : value;
            if (abs < 1000)
                return value.ToString(CultureInfo.InvariantCulture);

            int suffix = -1;
            long divisor = 1;
            while (suffix < suffixes.Length - 1 && abs >= divisor * 1000)
            {
                divisor *= 1000;
                suffix++;
            }

            decimal shortValue = decimal.Truncate(abs * 10m / divisor) / 10m;
            string text = shortValue.ToString("0.#", CultureInfo.InvariantCulture) + suffixes[suffix];
            return value < 0 ? "-" + text : text;
        }
    }
}
