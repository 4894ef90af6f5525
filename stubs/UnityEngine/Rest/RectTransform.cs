// Stand-in for Unity's UnityEngine.RectTransform (engine stand-in, not Unity's code). No layout is run: the pivot
// is the centre, anchoredPosition is the local position's x/y, and offsets follow from it and sizeDelta.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        public enum Edge
        {
            Left,
            Right,
            Top,
            Bottom
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + sizeDelta * 0.5f; }
            set
            {
                Vector2 min = anchoredPosition - sizeDelta * 0.5f;
                sizeDelta = value - min;
                anchoredPosition = min + sizeDelta * 0.5f;
            }
        }

        public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
        {
            float anchor = edge == Edge.Right || edge == Edge.Top ? 1f : 0f;
            float pos = anchor == 1f ? -inset - size * 0.5f : inset + size * 0.5f;
            if (edge == Edge.Left || edge == Edge.Right)
            {
                // Unity sets both anchorMin and anchorMax on this axis to the edge; only anchorMin
                // is kept here.
                anchorMin = new Vector2(anchor, anchorMin.y);
                sizeDelta = new Vector2(size, sizeDelta.y);
                anchoredPosition = new Vector2(pos, anchoredPosition.y);
            }
            else
            {
                anchorMin = new Vector2(anchorMin.x, anchor);
                sizeDelta = new Vector2(sizeDelta.x, size);
                anchoredPosition = new Vector2(anchoredPosition.x, pos);
            }
        }
    }
}
