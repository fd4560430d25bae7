/*
 * Merges the ambient-occlusion quads of every registered ProjectOnRoad into one mesh drawn with a
 * single material. Objects register through AddAO before Start. Start packs their textures, plus
 * two traffic textures, into one Alpha8 atlas. Each LateUpdate then copies the active objects'
 * vertices into shared buffers, moves them to world space and writes each object's Alpha into its
 * UVs. Init creates the singleton only in play mode, and the static calls do nothing while it is
 * absent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarAOManager : MonoBehaviour 
{
	static CarAOManager _instance;

	List<ProjectOnRoad> _carsAO = new List<ProjectOnRoad>();
	HashSet<ProjectOnRoad> _activeCarsAO = new HashSet<ProjectOnRoad>();
	Dictionary<Texture2D, Rect> _textures = new Dictionary<Texture2D, Rect>();
	/// <summary>
	/// Start index of each object's vertices in the shared buffers. It is assigned the first time
	/// the object is seen and kept after RemoveAO, so an object added again reuses its slot.
	/// </summary>
	Dictionary<ProjectOnRoad, int> _offsets = new Dictionary<ProjectOnRoad, int>();

	CarShadowBuffer<Vector3> _initVertexBuffer = new CarShadowBuffer<Vector3>(99);
	CarShadowBuffer<Vector3> _vertexBuffer = new CarShadowBuffer<Vector3>(99);
	CarShadowBuffer<Vector2> _uvBuffer = new CarShadowBuffer<Vector2>(99);
	CarShadowBuffer<Vector2> _initUvBuffer = new CarShadowBuffer<Vector2>(99);
	CarShadowBuffer<int> _trianglesBuffer = new CarShadowBuffer<int>(99);

	[SerializeField]
	Texture2D _atlas;

	DynamicMesh _mesh;
	MeshFilter _meshFilter;

	public static void Init()
	{
		if (Application.isPlaying)
		{
			var _go = new GameObject("CarAOManager");
			_instance = _go.AddComponent<CarAOManager>();
		}
	}

	void OnDestroy () 
	{
		if (_instance == this)
		{
			_instance = null;
		}

		if (_mesh != null)
			_mesh.DestroyImmediate();
	}
	
	public static void AddAO(ProjectOnRoad ao)
	{
		if (_instance != null)
		{
			// The object's own renderer is turned off because the merged mesh draws it from here
			// on.
			ao.GetComponent<Renderer>().enabled = false;
			_instance._carsAO.Add(ao);
			_instance._activeCarsAO.Add(ao);
		}
	}

	public static void RemoveAO(ProjectOnRoad ao)
	{
		if (_instance != null)
		{
			// Only leaves the active set; _carsAO, _offsets and the buffer contents are kept.
			_instance._activeCarsAO.Remove(ao);
		}
	}

	void LateUpdate()
	{
		UpdateMesh();
	}

	void Start()
	{
		var textures = new List<Texture2D>();
		List<Rect> rects = null;

		for (int i = 0; i < _carsAO.Count; ++i)
		{
			var ao = _carsAO[i];
			var texture = (Texture2D) ao.GetComponent<Renderer>().sharedMaterial.mainTexture;
			if (!textures.Contains(texture))
			{
				textures.Add(texture);
			}
		}

		Texture2D[] trafficTextures = new Texture2D[]
		{
			ResourcesLoader.Load("suburban_occ", false, true) as Texture2D,
			ResourcesLoader.Load("truck_occ_01", false, true) as Texture2D
		};

		foreach(var t in trafficTextures)
		{
			if (!textures.Contains(t))
			{
				textures.Add(t);
			}
		}
		
		// UpdateMesh finds each object's rect by indexing _textures with its texture, so every
		// registered texture has to be placed here. rects comes back in the same order as
		// textures.
		_atlas = TextureUtils.GenerateTextureAtlas(textures, out rects, Color.clear, TextureFormat.Alpha8, 2048, 0);

		for (int i = 0; i < textures.Count; ++i)
		{
			var it = textures[i];
			if (!_textures.ContainsKey(it))
			{
				_textures.Add(it, rects[i]); 
			}
		}

		_mesh = new DynamicMesh("CarAOMesh");
		_meshFilter = gameObject.AddComponent<MeshFilter>();
		var shader = Shader.Find("Optimized/CarAmbientShadow");
		var material = new Material(shader);
		material.mainTexture = _atlas;
		var renderer = gameObject.AddComponent<MeshRenderer>();
		renderer.sharedMaterial = material;
	}

	private void UpdateMesh()
	{
		bool wasTopologyChanged = false;
        _mesh.Swap();
		_vertexBuffer.SetAllZero();

		foreach(var ao in _activeCarsAO)
		{
			var localMatrix = ao.Transform.localToWorldMatrix;

			int offset = -1;
			if (!_offsets.TryGetValue(ao, out offset))
			{
				var verticies = ao.Mesh.vertices;
				var uvs = ao.Mesh.uv;

				// Vertices are appended at the current buffer size, and triangle indices are
				// shifted by the same amount. If the first object has 4 vertices, the second
				// starts at 4 and its index 2 becomes 6.
				offset = _vertexBuffer.Size;
				_offsets.Add(ao, offset);

				_initVertexBuffer.AddRange(verticies);

				_vertexBuffer.AddRange(verticies);

				var textureRect = _textures[ao.GetComponent<Renderer>().sharedMaterial.mainTexture as Texture2D];

				for (int i = 0; i < uvs.Length; ++i)
				{
					var uv = uvs[i];
					uv.x *= textureRect.width;
					uv.y *= textureRect.height;
					uv.x += textureRect.x;
					uv.y += textureRect.y;
					// UVs are scaled and offset into the object's atlas rect. u is held below 1 so
					// the whole number added each frame from Alpha stays apart from the fraction.
					uv.x = Mathf.Clamp(uv.x, 0.0f, 0.999f);

					_initUvBuffer.Add(ref uv);
					_uvBuffer.Add(ref uv);
				}
				
				var tr = ao.Mesh.triangles;
				for (int i = 0; i < tr.Length; ++i)
				{
					_trianglesBuffer.Add(tr[i] + offset);
				}
				wasTopologyChanged = true;
			}

			for (int i = 0; i < ao.Mesh.vertexCount; ++i)
			{
				int index = offset + i;
				MathUtils.MatrixMultiplyPointFast(ref _vertexBuffer.Data[index], ref localMatrix, ref _initVertexBuffer.Data[index]);

				var uv = _initUvBuffer.Data[index];
				// Alpha goes into the integer part of u: Alpha 0.5 adds 50, so an atlas u of 0.25
				// becomes 50.25.
				uv.x += (Mathf.Floor(100 * ao.Alpha));
				_uvBuffer.Data[index] = uv;
			}
		}

		// New geometry goes through the persistent setters, triangles included. Otherwise only
		// positions and UVs are refreshed.
		if (wasTopologyChanged)
		{
			_mesh.SetPersistentVertices(_vertexBuffer.Data);
			_mesh.SetPersistentUv0(_uvBuffer.Data);
			_mesh.SetPersistentTriangles(_trianglesBuffer.Data);
		}
		else
		{
			_mesh.SetDynamicUv0(_uvBuffer.Data);
			_mesh.SetDynamicVertices(_vertexBuffer.Data);
		}

		_meshFilter.sharedMesh = _mesh.current;
	}
}
