// Unity stand-in: the rendering components (SpriteRenderer, Camera, CanvasGroup, ParticleSystem); nothing is drawn.
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite { get; set; }
    }

    public class Camera : Behaviour
    {
        // No projection is simulated: a world point maps to the same screen point.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return position;
        }
    }

    public class CanvasGroup : Behaviour
    {
        float _alpha = 1f;

        public float alpha
        {
            get { return _alpha; }
            set { _alpha = Mathf.Clamp01(value); }
        }
    }

    public class ParticleSystem : Component
    {
    }
}
