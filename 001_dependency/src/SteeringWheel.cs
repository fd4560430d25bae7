// Plain stand-in for the game's on-screen steering wheel (nothing is drawn): it holds the angle
// shown.
using UnityEngine;

public class SteeringWheel : MonoBehaviour
{
	public float angle;
}
