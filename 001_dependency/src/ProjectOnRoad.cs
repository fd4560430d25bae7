// Plain stand-in for the car's blob shadow projected on the road (rendering): the shadow mesh its
// MeshFilter holds and its strength; the merged shadow mesh of CarAOManager draws it.
using UnityEngine;

public class ProjectOnRoad : MonoBehaviour
{
	public float Alpha = 1f;

	public Transform Transform
	{
		get { return transform; }
	}

	public Mesh Mesh
	{
		get { return GetComponent<MeshFilter>().sharedMesh; }
	}

	void OnEnable()
	{
		CarAOManager.AddAO(this);
	}

	void OnDisable()
	{
		CarAOManager.RemoveAO(this);
	}
}
