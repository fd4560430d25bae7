/*
 * Stores a mesh as compact byte buffers in serialized data and rebuilds a Unity Mesh from them
 * when it is first needed. CarCompactMesh encodes positions against caller-given bounds, two UV
 * sets, colors, normals and indices in its constructor. Decode builds a hidden runtime mesh once
 * and then drops the buffers. CarCompactMeshComponent moves a MeshFilter's mesh into such a
 * CarCompactMesh in the editor. On Awake it decodes the mesh back into the filter, and keeps it
 * readable when ProjectOnRoad or CarWheels is on the same object.
 */
using UnityEngine;

[System.Serializable]
public class CarCompactMesh
{
	[SerializeField, HideInInspector]
	byte [] vertices = new byte[0];

	[SerializeField, HideInInspector]
	Bounds _decompressBounds;
	
	[HideInInspector]
	[SerializeField]
	byte [] indices = new byte[0];

	[SerializeField, HideInInspector]
	byte [] uv0 = new byte[0];

	[SerializeField, HideInInspector]
	byte [] uv1 = new byte[0];

	[HideInInspector]
	[SerializeField]
	byte [] colors = new byte[0];

	[SerializeField, HideInInspector]
	byte [] normals = new byte[0];

	[SerializeField, HideInInspector]
	Bounds _meshBounds;

	Mesh runtimeMesh;
	bool preserveMeshDataForRead = false;

	/// <summary>
	/// Positions are quantized to 48 bits within the given bounds, which are kept for decoding; the
	/// mesh's own bounds are stored separately and put back after decoding.
	/// </summary>
	public CarCompactMesh(Mesh originalMesh, Bounds bounds)
	{
		_meshBounds = originalMesh.bounds;
		vertices = PositionCodec.Encode(originalMesh, bounds, PositionCodec.Format.Compressed_48bit);
		uv0 = TexcoordCodec.Encode(originalMesh, 0);
		uv1 = TexcoordCodec.Encode(originalMesh, 1);
		colors = ColorsCodec.Encode(originalMesh);
		normals = NormalsCodec.Encode(originalMesh);
		indices = IndexCodec.Encode(originalMesh);
		_decompressBounds = bounds;
	}

	/// <summary>
	/// Has effect only if called before the first Decode or mesh access, because the upload there
	/// decides whether the mesh stays readable.
	/// </summary>
	public void PreserveMeshDataForRead()
	{
		preserveMeshDataForRead = true;
	}

	public void Decode()
	{
		if (runtimeMesh == null)
		{
			runtimeMesh = new Mesh();
			runtimeMesh.name = "decompressed";
			runtimeMesh.hideFlags = HideFlags.HideAndDontSave;
			PositionCodec.Decode(runtimeMesh, vertices, _decompressBounds);
			TexcoordCodec.Decode(runtimeMesh, 0, uv0);
			TexcoordCodec.Decode(runtimeMesh, 1, uv1);
			ColorsCodec.Decode(runtimeMesh, colors);
			NormalsCodec.Decode(runtimeMesh, normals);
			IndexCodec.Decode(runtimeMesh, indices);

			runtimeMesh.bounds = _meshBounds;

			// Passing true marks the mesh no longer readable on the CPU, so its vertices can be
			// read afterwards only if PreserveMeshDataForRead was called first.
			runtimeMesh.UploadMeshData(!preserveMeshDataForRead);

			// assume Decode isn't called after awake
			// release memory by destroying the serialized buffers
			vertices = null;
			indices = null;
			uv0 = null;
			uv1 = null;
			colors = null;
			normals = null;
		}
	}

	public Mesh mesh
	{
		get
		{
			Decode();
			return runtimeMesh;
		}
	}

	public void CleanUp()
	{
		if (runtimeMesh != null)
		{
			MonoBehaviour.DestroyImmediate(runtimeMesh);
		}
	}
}

[ExecuteInEditMode]
public class CarCompactMeshComponent : MonoBehaviour, ICopyConstructible<CarCompactMeshComponent>
{
	[HideInInspector]
	[SerializeField]
	CarCompactMesh compactMesh;
	
	void Compress(Bounds bounds)
	{
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		compactMesh = new CarCompactMesh(filter.sharedMesh, bounds);

		// encode and remove shared mesh in editor
		filter.sharedMesh = null;
	}
	
	public static void CreateForGameObject(GameObject go, Bounds bounds)
	{
		if (go.GetComponent<MeshFilter>() != null && go.GetComponent<MeshFilter>().sharedMesh != null)
		{
			// An existing component is reused, so a second call re-encodes into the same
			// component.
			if (go.GetComponent<CarCompactMeshComponent>() == null)
			{
				go.AddComponent<CarCompactMeshComponent>();
			}
			go.GetComponent<CarCompactMeshComponent>().Compress(bounds);
		}
	}

	void OnDestroy()
	{
		if (compactMesh != null)
		{
			compactMesh.CleanUp();
		}
	}
	
	void Awake()
	{
		if (compactMesh == null)
		{
			// editor only. do nothing
			return;
		}

		// Has to come before compactMesh.mesh is read below, since that read performs the decode.
		if (GetComponent<ProjectOnRoad>() != null || GetComponent<CarWheels>() != null)
		{
			// road projection requires mesh reading
			compactMesh.PreserveMeshDataForRead();
		}

		// decompress on awake
		MeshFilter filter = gameObject.GetComponent<MeshFilter>();
		filter.sharedMesh = compactMesh.mesh;
	}
	
	public void CopyFrom(CarCompactMeshComponent source)
	{
		// Both components then hold the same CarCompactMesh instance and therefore one runtime
		// mesh.
		compactMesh = source.compactMesh;
	}
}
