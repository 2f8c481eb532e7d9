using UnityEngine;

namespace LanleVan.Framework.Extensions
{
    public static class Texture2DExtensions
    {
        /// <summary>
        /// Sets every pixel of the texture to color and applies it.
        /// </summary>
        public static void Fill(this Texture2D texture, Color color)
        {
            Color[] pixels = new Color[texture.width * texture.height];
            for (int i = 0; i < pixels.Length; i++)
            {
                pixels[i] = color;
            }
            texture.SetPixels(pixels);
            texture.Apply();
        }
    }
}
