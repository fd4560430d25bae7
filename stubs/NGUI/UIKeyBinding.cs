// Stand-in for NGUI's UIKeyBinding: the device has no keys or joystick, so the binding only holds its key.
using UnityEngine;

public class UIKeyBinding : MonoBehaviour
{
    public KeyCode keyCode;
}
