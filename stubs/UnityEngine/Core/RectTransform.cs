// Unity stand-in: UnityEngine.RectTransform (anchors, size and offsets over the Transform's local position).
namespace UnityEngine
{
    /// <summary>
    /// Works out the anchored position, offsets and rect from the local position, anchors, size
    /// delta and pivot. Unlike Unity, this stub has no public pivot property, so the pivot stays at
    /// the centre unless CopyFrom takes it from another RectTransform.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        Vector2 m_SizeDelta;
        Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        internal RectTransform()
        {
        }

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set
            {
                Vector2 p = anchoredPosition;
                m_AnchorMin = value;
                anchoredPosition = p;
            }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set
            {
                Vector2 p = anchoredPosition;
                m_AnchorMax = value;
                anchoredPosition = p;
            }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { m_SizeDelta = value; }
        }

        // The pivot's position from the anchors' reference point.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y) - AnchorPoint(); }
            set
            {
                Vector2 a = AnchorPoint();
                m_LocalPosition = new Vector3(value.x + a.x, value.y + a.y, m_LocalPosition.z);
            }
        }

        public Vector3 anchoredPosition3D
        {
            get
            {
                Vector2 p = anchoredPosition;
                return new Vector3(p.x, p.y, m_LocalPosition.z);
            }
            set
            {
                anchoredPosition = new Vector2(value.x, value.y);
                m_LocalPosition.z = value.z;
            }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 max = offsetMax;
                m_SizeDelta = max - value;
                anchoredPosition = value + Scale(m_SizeDelta, m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Scale(m_SizeDelta, new Vector2(1f - m_Pivot.x, 1f - m_Pivot.y)); }
            set
            {
                Vector2 min = offsetMin;
                m_SizeDelta = value - min;
                anchoredPosition = min + Scale(m_SizeDelta, m_Pivot);
            }
        }

        public Rect rect
        {
            get
            {
                Vector2 size = Size();
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            RectTransform r = t as RectTransform;
            if (r == null)
                return;
            m_AnchorMin = r.m_AnchorMin;
            m_AnchorMax = r.m_AnchorMax;
            m_SizeDelta = r.m_SizeDelta;
            m_Pivot = r.m_Pivot;
        }

        Vector2 Size()
        {
            Vector2 parentSize = m_Parent is RectTransform p ? p.Size() : Vector2.zero;
            return m_SizeDelta + Scale(parentSize, m_AnchorMax - m_AnchorMin);
        }

        // The anchors' reference point in the parent's local space.
        Vector2 AnchorPoint()
        {
            RectTransform p = m_Parent as RectTransform;
            if (p == null)
                return Vector2.zero;
            Vector2 size = p.Size();
            Vector2 anchor = m_AnchorMin + Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
            return Scale(size, anchor - p.m_Pivot);
        }

        static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }
    }
}
