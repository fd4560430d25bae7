/*
 * A spline control point whose position is simply its transform's world position.
 */
using UnityEngine;

public class SplineNode : MonoBehaviour
{
	public Vector3 Position
	{
		get { return transform.position; }
		set { transform.position = value; }
	}
}
