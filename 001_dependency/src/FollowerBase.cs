/*
 * Base for camera followers: SubstituteCamera swaps in a camera, points controlled at its
 * transform or at null, and returns the old camera.
 */
using UnityEngine;

public class FollowerBase : MonoBehaviour
{
	public string carName = "player";
	public Transform controlled;
	Camera camera;

	public virtual Camera SubstituteCamera(Camera cam)
	{
		var old = camera;
		camera = cam;
		controlled = cam ? cam.transform : null;
		return old;
	}

	public virtual bool IsReady()
	{
		return true;
	}
}
