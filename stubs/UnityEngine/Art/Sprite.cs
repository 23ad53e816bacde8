// Unity stand-in: UnityEngine.Sprite (a texture and the part of it shown).
namespace UnityEngine
{
    public class Sprite : Object
    {
        internal Sprite() : this(new Texture2D(), new Rect(0f, 0f, 64f, 64f))
        {
        }

        Sprite(Texture2D texture, Rect rect)
        {
            this.texture = texture;
            this.rect = rect;
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot is ignored here, while Unity keeps it on the sprite.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect);
        }
    }
}
