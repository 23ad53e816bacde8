// Unity stand-in: UnityEngine.Texture (size only; nothing is drawn).
namespace UnityEngine
{
    public class Texture : Object
    {
        internal Texture() : this(64, 64)
        {
        }

        internal Texture(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }
}
