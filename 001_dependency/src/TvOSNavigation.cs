/*
 * Component type that TvOSInputController stores as its selected navigation item.
 */
using UnityEngine;

public class TvOSNavigation : MonoBehaviour
{
}
