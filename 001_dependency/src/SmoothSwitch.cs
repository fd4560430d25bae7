using UnityEngine;

/// <summary>
/// Moves the main camera from where it is at Setup to the target pose over duration seconds once
/// Move is called.
/// </summary>
public class SmoothSwitch : MonoBehaviour
{
	public Transform target;
	public float duration = 1f;
	public string additionSpeedCarName = string.Empty;

	Transform cam;
	Vector3 fromPosition;
	Quaternion fromRotation;
	float time = -1f;

	public void Setup()
	{
		var race = Race.Instance;
		cam = race && race.MainCameras.Length > 0 && race.MainCameras[0] ? race.MainCameras[0].transform : null;
		if (cam)
		{
			fromPosition = cam.position;
			fromRotation = cam.rotation;
		}
		time = -1f;
	}

	public void Move()
	{
		time = 0f;
	}

	void LateUpdate()
	{
		if (time < 0f || !cam || !target)
			return;
		time += Time.deltaTime;
		float k = duration > 0f ? Mathf.Clamp01(time / duration) : 1f;
		cam.position = Vector3.Lerp(fromPosition, target.position, k);
		cam.rotation = Quaternion.Slerp(fromRotation, target.rotation, k);
		if (k >= 1f)
			time = -1f;
	}
}
