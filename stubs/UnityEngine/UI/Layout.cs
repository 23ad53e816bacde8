// Unity stand-in: UnityEngine.UI ScrollRect and GridLayoutGroup (values kept; no layout is computed).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;

        public RectTransform content
        {
            get { return m_Content; }
        }

        // 1 is the top, 0 the bottom; no content moves here.
        public float verticalNormalizedPosition { get; set; } = 1f;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize { get; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; }
    }
}
