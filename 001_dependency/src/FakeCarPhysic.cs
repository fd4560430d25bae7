// Plain stand-in for the car's tyre simulation (physics): the wheel temperature, 0 cold to 1 hot.
using UnityEngine;

public class FakeCarPhysic : MonoBehaviour
{
	public float wheelTerm;
}
