// Stand-in for NGUI's UIButton: the "OnClick" message runs its onClick delegates while it is enabled.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();

    public new bool isEnabled
    {
        get
        {
            var col = GetComponent<Collider>();
            // Here a button with no Collider counts as enabled; NGUI's UIButton needs an enabled
            // Collider or Collider2D.
            return enabled && (col == null || col.enabled);
        }
        set
        {
            var col = GetComponent<Collider>();
            if (col != null)
                col.enabled = value;
            else
                enabled = value;
        }
    }

    protected virtual void OnClick()
    {
        if (!isEnabled)
            return;
        var previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}
