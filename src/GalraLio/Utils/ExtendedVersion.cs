using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace GalraLio.Utils
{
    /// <summary>
    /// An application version string read leniently: its numeric parts in order (a text suffix
    /// such as "-beta" or "b2" is dropped), e.g. "1.4.2-rc1" gives 1, 4, 2.
    /// </summary>
    public class ExtendedVersion
    {
        private readonly int[] parts;

        public ExtendedVersion(string version)
        {
            parts = Regex.Match(version ?? string.Empty, @"^\s*\d+(\.\d+)*").Value
                .Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(int.Parse)
                .ToArray();
        }

        /// <summary>
        /// The first four parts as a Version (missing minor part taken as 0), e.g. "2" gives 2.0.
        /// </summary>
        public Version ToVersion()
        {
            int Part(int index) => index < parts.Length ? parts[index] : 0;

            switch (Math.Min(parts.Length, 4))
            {
                case 4: return new Version(Part(0), Part(1), Part(2), Part(3));
                case 3: return new Version(Part(0), Part(1), Part(2));
                default: return new Version(Part(0), Part(1));
            }
        }

        /// <summary>
        /// Major, minor and build packed into one growing number, three digits each, e.g. "1.4.2"
        /// gives 1004002.
        /// </summary>
        public long ToNumeric()
        {
            long result = 0;
            for (var i = 0; i < 3; i++)
            {
                result = result * 1000 + (i < parts.Length ? parts[i] : 0);
            }

            return result;
        }
    }
}
