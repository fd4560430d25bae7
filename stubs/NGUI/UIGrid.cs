// Stand-in for NGUI's UIGrid layout, UICenterOnChild/UICenterOnClick centering and SpringPanel's callback.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
    public enum Arrangement
    {
        Horizontal,
        Vertical
    }

    public Arrangement arrangement;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    public bool repositionNow;

    /// <summary>
    /// Here only repositionNow lays the children out; NGUI's UIGrid also repositions once in Start.
    /// </summary>
    void Update()
    {
        if (repositionNow)
        {
            repositionNow = false;
            Reposition();
        }
    }

    public void Reposition()
    {
        int i = 0;
        foreach (Transform child in transform)
        {
            if (hideInactive && !child.gameObject.activeSelf)
                continue;
            int line = maxPerLine > 0 ? i / maxPerLine : 0;
            int cell = maxPerLine > 0 ? i % maxPerLine : i;
            child.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cell * cellWidth, -line * cellHeight, child.localPosition.z)
                : new Vector3(line * cellWidth, -cell * cellHeight, child.localPosition.z);
            i++;
        }
    }
}

public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();
}

public class UICenterOnChild : MonoBehaviour
{
    public SpringPanel.OnFinished onStart;
    public SpringPanel.OnFinished onFinished;

    public GameObject centeredObject { get; private set; }

    /// <summary>
    /// Nothing moves here and onFinished runs at once; NGUI springs the panel and calls onFinished
    /// when the spring ends.
    /// </summary>
    public void CenterOn(Transform target)
    {
        centeredObject = target ? target.gameObject : null;
        onStart?.Invoke();
        onFinished?.Invoke();
    }
}

public class UICenterOnClick : MonoBehaviour
{
    public void OnClick()
    {
        var center = GetComponentInParent<UICenterOnChild>();
        if (center != null)
            center.CenterOn(transform);
    }
}
