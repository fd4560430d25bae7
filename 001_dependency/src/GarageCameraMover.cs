/*
 * Component that only declares OnMoverFinished, a parameterless void delegate type.
 */
using UnityEngine;

public class GarageCameraMover : MonoBehaviour
{
	public delegate void OnMoverFinished();
}
