/*
 * Unity component type, attachable to a GameObject, declaring no fields or methods.
 */
using UnityEngine;

public class TvOSScreenMediator : MonoBehaviour
{
}
