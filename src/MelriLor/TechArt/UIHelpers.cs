/*
 * Builds solid-colour textures; the preset helpers call the general method at its default 1 by 1
 * size.
 */
namespace MelriLor.TechArt
{
    using UnityEngine;

    public class UIHelpers
    {
        public static Texture2D CreateColourTexture(Color colour, int width = 1, int height = 1)
        {
            Color[] pix = new Color[width * height];

            for(int i = 0; i < width * height; ++i)
            {
                pix[i] = colour;
            }

            Texture2D texture = new Texture2D(width, height);

            texture.SetPixels(pix);
            // Apply uploads the pixel array to the GPU; without it the texture would not show the
            // colour.
            texture.Apply();

            // Repeat wrapping lets a tiny texture tile seamlessly when stretched across a larger
            // area.
            texture.wrapMode = TextureWrapMode.Repeat;

            return texture;
        }

        public static Texture2D CreateGreyTexture()
        {
            return CreateColourTexture(new Color(0.25f, 0.25f, 0.25f, 1.0f));
        }

        public static Texture2D CreateBlueTexture()
        {
            return CreateColourTexture(new Color(0.25f, 0.3f, 0.7f, 1.0f));
        }

        public static Texture2D CreateLightTexture()
        {
            return CreateColourTexture(new Color(0.95f, 0.95f, 0.95f, 1.0f));
        }
    }
}
