// Stand-in for NGUI's UIToggle: a click flips the value (exclusive within a group) and runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public int group;
    public bool startsActive;
    public bool optionCanBeNone;
    public List<EventDelegate> onChange = new List<EventDelegate>();

    bool state;
    bool initialized;

    public bool value
    {
        get { return initialized ? state : startsActive; }
        set
        {
            if (!initialized)
                startsActive = value;
            else if (group == 0 || value || optionCanBeNone)
                Set(value);
        }
    }

    void Start()
    {
        initialized = true;
        state = startsActive;
    }

    void OnClick()
    {
        if (enabled)
            value = !value;
    }

    void Set(bool on)
    {
        if (state == on)
            return;
        state = on;
        if (on && group != 0)
            foreach (var other in FindObjectsOfType<UIToggle>())
                if (other != this && other.group == group && other.initialized && other.state)
                    other.Set(false);
        var previous = current;
        current = this;
        EventDelegate.Execute(onChange);
        current = previous;
    }
}
