// Stand-in for NGUI's AnimatedColor: the colour set on it goes to the widget of its object every frame.
using UnityEngine;

public class AnimatedColor : MonoBehaviour
{
    public Color color = Color.white;
    UIWidget mWidget;

    void OnEnable()
    {
        mWidget = GetComponent<UIWidget>();
        LateUpdate();
    }

    void LateUpdate()
    {
        if (mWidget != null)
            mWidget.color = color;
    }
}
