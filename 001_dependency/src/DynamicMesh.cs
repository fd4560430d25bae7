// Plain stand-in for the double-buffered mesh the engine streams every frame (rendering): two meshes that
// take turns; persistent data goes to both.
using UnityEngine;

public class DynamicMesh
{
	readonly Mesh[] _meshes = new Mesh[2];
	int _current;

	public DynamicMesh(string name)
	{
		for (int i = 0; i < _meshes.Length; i++)
			_meshes[i] = new Mesh { name = name + i };
	}

	public Mesh current
	{
		get { return _meshes[_current]; }
	}

	public void Swap()
	{
		_current = 1 - _current;
	}

	public void SetPersistentVertices(Vector3[] vertices)
	{
		foreach (var m in _meshes)
			m.vertices = vertices;
	}

	public void SetPersistentUv0(Vector2[] uv)
	{
		foreach (var m in _meshes)
			m.uv = uv;
	}

	public void SetPersistentTriangles(int[] triangles)
	{
		foreach (var m in _meshes)
			m.triangles = triangles;
	}

	public void SetDynamicVertices(Vector3[] vertices)
	{
		current.vertices = vertices;
	}

	public void SetDynamicUv0(Vector2[] uv)
	{
		current.uv = uv;
	}

	public void DestroyImmediate()
	{
		foreach (var m in _meshes)
			Object.DestroyImmediate(m);
	}
}
