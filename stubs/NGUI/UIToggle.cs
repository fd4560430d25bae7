// Stand-in for NGUI's UIToggle: a checkbox whose value change runs its onChange delegates.
using UnityEngine;

public class UIToggle : MonoBehaviour
{
}
