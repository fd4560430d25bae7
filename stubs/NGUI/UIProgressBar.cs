// Stand-in for NGUI's UIProgressBar and UISlider: a value from 0 to 1 whose change runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public static UIProgressBar current;

    public Transform thumb;
    public UIWidget backgroundWidget;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    [SerializeField]
    float barValue;

    public float value
    {
        get { return barValue; }
        set
        {
            var v = Mathf.Clamp01(value);
            if (v == barValue)
                return;
            // Only the number changes here; NGUI's setter also moves the thumb and foreground.
            barValue = v;
            var previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }
}

public class UISlider : UIProgressBar
{
}
