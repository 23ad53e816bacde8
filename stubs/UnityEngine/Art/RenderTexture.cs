// Unity stand-in: UnityEngine.RenderTexture and Graphics (the renderer's stand-in: nothing is drawn).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        internal RenderTexture()
        {
        }

        RenderTexture(int width, int height) : base(width, height)
        {
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer)
        {
            return new RenderTexture(width, height);
        }

        /// <summary>
        /// Empty here, while Unity puts the texture back in a pool that GetTemporary reuses.
        /// </summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat)
        {
        }
    }
}
