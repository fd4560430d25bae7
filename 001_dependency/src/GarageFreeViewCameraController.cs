using UnityEngine;

// Orbits the garage camera around a point; FixOnPosition pins it to one orbit position until Unfix.
public class GarageFreeViewCameraController : MonoBehaviour
{
	public Vector3 target;
	public float distance = 6f;
	public float polar = 70f;
	public float azimuth;

	public bool isFixed { get; private set; }

	public void FixOnPosition(Vector3 position, float distance, float polar, float azimuth)
	{
		target = position;
		this.distance = distance;
		this.polar = polar;
		this.azimuth = azimuth;
		isFixed = true;
		Place();
	}

	public void Unfix()
	{
		isFixed = false;
	}

	void Place()
	{
		float p = polar * Mathf.Deg2Rad, a = azimuth * Mathf.Deg2Rad;
		transform.position = target + distance * new Vector3(Mathf.Sin(p) * Mathf.Sin(a), Mathf.Cos(p), Mathf.Sin(p) * Mathf.Cos(a));
		transform.LookAt(target);
	}
}
