// Unity stand-in: UnityEngine.RectTransformUtility. Cameras do no projection here, so a screen point is
// taken as the same world point.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 p = Quaternion.Inverse(rect.rotation) * ((Vector3)screenPoint - rect.position);
            Vector3 s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0f ? 0f : p.x / s.x, s.y == 0f ? 0f : p.y / s.y);
            return true;
        }
    }
}
