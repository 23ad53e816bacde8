// Unity stand-in: UnityEngine.Vector4 (the members that the game uses).
namespace UnityEngine
{
    public struct Vector4
    {
        public float x;
        public float y;

        public static implicit operator Vector4(Vector2 v)
        {
            return new Vector4 { x = v.x, y = v.y };
        }
    }
}
