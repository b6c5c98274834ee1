namespace UnityEngine
{
    /// <summary>
    /// Contains extension methods for <see cref="Color"/> struct.
    /// </summary>
    public static class ColorExtension
    {
        /// <summary>
        /// Returns RGB hex string (for exmaple: "#FF0000").
        /// </summary>
        /// <param name="c">Self-link.</param>
        /// <returns>RGB hex string.</returns>
        /// <seealso cref="Color.ToString"/>
        public static string ToRGBHex(this Color c)
        {
            // Alpha is dropped. Example: (1, 0.5, 0) gives "#FF7F00".
            return string.Format("#{0:X2}{1:X2}{2:X2}",
                ToByte(c.r),
                  ToByte(c.g),
                  ToByte(c.b));
        }

        private static byte ToByte(float f)
        {
            f = Mathf.Clamp01(f);
            // Truncates rather than rounds, so 0.5 becomes 127.
            return (byte)(f * 255);
        }
    }
}
