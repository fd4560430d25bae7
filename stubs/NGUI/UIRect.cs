// Stand-in for NGUI's UIRect: a rectangle whose edges follow their anchor targets each frame.
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public float relative;
        public int absolute;

        public AnchorPoint()
        {
        }

        public AnchorPoint(float relative)
        {
            this.relative = relative;
        }

        public void Set(Transform target, float relative, float absolute)
        {
            this.target = target;
            this.relative = relative;
            this.absolute = Mathf.FloorToInt(absolute + 0.5f);
        }

        public void SetHorizontal(Transform parent, float localPos)
        {
            // Here the anchor is moved to parent with relative 0; NGUI's keeps its target and
            // relative, and sets only absolute so that the edge lands on localPos.
            Set(parent, 0f, localPos);
        }

        public void SetVertical(Transform parent, float localPos)
        {
            Set(parent, 0f, localPos);
        }
    }

    public AnchorPoint leftAnchor = new AnchorPoint(0f);
    public AnchorPoint rightAnchor = new AnchorPoint(1f);
    public AnchorPoint bottomAnchor = new AnchorPoint(0f);
    public AnchorPoint topAnchor = new AnchorPoint(1f);

    public virtual float alpha { get; set; } = 1f;

    public bool isAnchored => leftAnchor.target || rightAnchor.target || bottomAnchor.target || topAnchor.target;

    public void SetAnchor(GameObject go)
    {
        SetAnchor(go ? go.transform : null);
    }

    public void SetAnchor(Transform t)
    {
        leftAnchor.Set(t, 0f, 0f);
        rightAnchor.Set(t, 1f, 0f);
        bottomAnchor.Set(t, 0f, 0f);
        topAnchor.Set(t, 1f, 0f);
    }

    protected virtual void Update()
    {
        if (isAnchored)
            UpdateAnchors();
    }

    public void UpdateAnchors()
    {
        var p = transform.localPosition;
        var half = size * 0.5f;
        float left = Edge(leftAnchor, true, p.x - half.x), right = Edge(rightAnchor, true, p.x + half.x);
        float bottom = Edge(bottomAnchor, false, p.y - half.y), top = Edge(topAnchor, false, p.y + half.y);
        transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, p.z);
        Resize(right - left, top - bottom);
    }

    float Edge(AnchorPoint a, bool horizontal, float current)
    {
        if (!a.target)
            return current;
        var rect = a.target.GetComponent<UIRect>();
        var half = rect != null ? rect.size * 0.5f : Vector2.zero;
        var min = ToLocal(a.target, -half.x, -half.y);
        var max = ToLocal(a.target, half.x, half.y);
        return horizontal ? Mathf.Lerp(min.x, max.x, a.relative) + a.absolute : Mathf.Lerp(min.y, max.y, a.relative) + a.absolute;
    }

    Vector3 ToLocal(Transform t, float x, float y)
    {
        var world = t.TransformPoint(new Vector3(x, y, 0f));
        return transform.parent != null ? transform.parent.InverseTransformPoint(world) : world;
    }

    protected virtual Vector2 size => Vector2.zero;

    protected virtual void Resize(float width, float height)
    {
    }
}
