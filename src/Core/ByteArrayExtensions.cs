using UnityEngine;

namespace GalraLio.MyGym.Core
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// Makes a texture of the encoded image (PNG or JPG) in bytes.
        /// </summary>
        public static Texture2D ByteToTexture2D(this byte[] bytes)
        {
            var texture = new Texture2D(2, 2);
            texture.LoadImage(bytes);
            return texture;
        }
    }
}
