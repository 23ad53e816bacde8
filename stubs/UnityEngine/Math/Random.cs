// Unity stand-in: UnityEngine.Random (the members that the game uses), on System.Random.
namespace UnityEngine
{
    public static class Random
    {
        static readonly System.Random _random = new System.Random();

        // int: max exclusive, as Unity's.
        public static int Range(int min, int max)
        {
            return max <= min ? min : _random.Next(min, max);
        }

        // float: max inclusive, as Unity's.
        public static float Range(float min, float max)
        {
            return min + (float)(_random.NextDouble() * (max - min));
        }
    }
}
