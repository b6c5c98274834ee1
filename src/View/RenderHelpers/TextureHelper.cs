/*
 * Creates a width-by-height Texture2D filled with one color. Apply uploads the pixels so the
 * texture can be used at once.
 */
using UnityEngine;

namespace GalraLio.MyGym.View.RenderHelpers {
    public static class TextureHelper {
        public static Texture2D MakeColoredTexture(int width, int height, Color col) {
            Color[] colors = new Color[width * height];
            for (int i = 0; i < colors.Length; ++i) {
                colors[i] = col;
            }

            Texture2D blur = new Texture2D(width, height);
            blur.SetPixels(colors);
            blur.Apply();
            return blur;
        }
    }
}
