// Plain stand-in for a decal projection plane (rendering): the view and the car transform it faces.
using UnityEngine;

public class ProjectionPlane
{
	public DecalView view;
	public Matrix4x4 worldToPlane;
}
