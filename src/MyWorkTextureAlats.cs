/*
 * Resizes a texture on the CPU by bilinear filtering. Each target pixel is mapped back to a point
 * in the source and blended from the four source pixels around that point. The result is a new
 * RGBA32 texture without mipmaps.
 */
using UnityEngine;

public static class MyWorkTextureAlats
{
    /// <summary>
    /// A new texture of the given size, each pixel sampled bilinearly from the source.
    /// </summary>
    public static Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
    {
        Texture2D result = new Texture2D(targetWidth, targetHeight, TextureFormat.RGBA32, false);
        // This is the number of source pixels per target pixel: a 512-wide source scaled to 256
        // gives 2.
        float scaleX = (float)source.width / targetWidth;
        float scaleY = (float)source.height / targetHeight;
        for (int y = 0; y < targetHeight; y++)
        {
            // Pixels are mapped centre to centre. With scaleY 2, target row 0 lands on source row
            // 0.5, and the clamp keeps edge rows inside the source.
            float v = Mathf.Clamp((y + 0.5f) * scaleY - 0.5f, 0, source.height - 1);
            int y0 = (int)v;
            int y1 = Mathf.Clamp(y0 + 1, 0, source.height - 1);
            float fy = v - y0;
            for (int x = 0; x < targetWidth; x++)
            {
                float u = Mathf.Clamp((x + 0.5f) * scaleX - 0.5f, 0, source.width - 1);
                int x0 = (int)u;
                int x1 = Mathf.Clamp(x0 + 1, 0, source.width - 1);
                float fx = u - x0;
                Color bottom = Color.LerpUnclamped(source.GetPixel(x0, y0), source.GetPixel(x1, y0), fx);
                Color top = Color.LerpUnclamped(source.GetPixel(x0, y1), source.GetPixel(x1, y1), fx);
                result.SetPixel(x, y, Color.LerpUnclamped(bottom, top, fy));
            }
        }
        // Apply uploads the SetPixel writes to the GPU; until it runs, the texture does not show
        // them.
        result.Apply();
        return result;
    }
}
