// Plain stand-in for the game's engine-rpm smoothing: it holds the values the callers read.
using UnityEngine;

public class CarRpmInterpolator : MonoBehaviour
{
	public float rpm;
	public float optimal;
}
