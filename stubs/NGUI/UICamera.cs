// Stand-in for NGUI's UICamera selection, UIEventListener clicks and UIKeyNavigation key focus.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    /// <summary>
    /// This is a plain field, so setting it sends no OnSelect, unlike NGUI's
    /// UICamera.selectedObject.
    /// </summary>
    public static GameObject selectedObject;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    void OnClick()
    {
        onClick?.Invoke(gameObject);
    }

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();
    }
}

public class UIKeyNavigation : MonoBehaviour
{
    public static void SelectKeyNavigation(UIKeyNavigation nav)
    {
        UICamera.selectedObject = nav ? nav.gameObject : null;
    }
}
