/*
 * Bakes ambient colour pairs for each track spline, sampled from the road lightmap and albedo
 * below evenly spaced points, and serves interpolated lookups to CarAmbient. Build fills the
 * serialized _ambientSplineCache, so runtime sampling only reads stored colours. Sample blends a
 * car's from and primary tracks and then applies saturation and multipliers. SampleTraffic reads
 * one track and scales it. The enabled instance becomes a static singleton that replaces any
 * earlier one, and its Awake asks CarAOManager to create its instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class CarAmbientCache : MonoBehaviour
{
	private const int SampleRate = 10;	
    private const float SampleSize = 2.0f;

	private static CarAmbientCache _cache;
	/// <summary>
	/// Shared across instances. It stays -1 until an instance is enabled in a scene with the
	/// RoadCollision layer, and Build refuses to run while it is -1.
	/// </summary>
	private static int _roadLayerMask = -1;
	private static int _lightMapNameId = -1;

	[HideInInspector, SerializeField]
	TrackControl _tracks;
	[SerializeField, HideInInspector]
	bool _valid;
	[SerializeField]
	float _topSaturation = 1.0f;
	[SerializeField]
	float _bottomSaturation = 1.0f;
	[SerializeField]
	float _topMult = 1.0f;
	[SerializeField]
	float _bottomMult = 1.0f;
	[SerializeField]
	float _trafficMult = 1.0f;

	[SerializeField]
	SplineAmbient[] _ambientSplineCache;
	[HideInInspector, SerializeField]
	float _smoothness = 0.3f;

	List<Texture2D> _textures;

	bool _errorLogged;

	public static CarAmbientCache Cache
	{
		get
		{
			return _cache;
		}
	}

	public float TopMult
	{
		get
		{
			return _topMult;
		}
		set
		{
			_topMult = value;
		}
	}

	public bool Valid
	{
		get
		{
			// An empty cache marks the component invalid even after a build succeeded.
			if (_ambientSplineCache == null || _ambientSplineCache.Length == 0)
			{
				_valid = false;
			}
			return _valid;
		}
	}

	public float Smoothness
	{
		get
		{
			return _smoothness;
		}
		set
		{
			_smoothness = value;
		}
	}

	private void Awake()
	{
		InitCarAOShadowManager();
	}

	private void OnEnable()
	{
		var layer = LayerMask.NameToLayer("RoadCollision");
		if (layer == -1)
		{
			BuildLog.LogError("Can't find road layer mask", BuildLog.Verbosity.High);
		}
		else
		{
			_roadLayerMask = 1 << layer;
		}

		_lightMapNameId = Shader.PropertyToID("_LightMap");

		if (_cache != null && _cache != this)
		{
			// An older enabled instance is destroyed immediately before this one takes the static
			// slot.
			DestroyImmediate(_cache);
		}
		_tracks = FindObjectOfType<TrackControl>();		
		_cache = this;
	}

	private void OnDestroy()
	{
		if (_cache == this)
		{
			_cache = null;
		}
	}

	private void ValidateTexture(Texture2D texture)
	{
	}

	private void RestoreTexturesState()
	{
	}

	Collider _cachedCollider;

	bool RayCast(Vector3 position, out RaycastHit hit)
	{
		// cache closest collider from what we found before to avoid raycasts
		const float MaxDistance = float.PositiveInfinity;
		var ray = new Ray(position, -Vector3.up);
		// The collider hit last time is tried first. Collider.Raycast ignores the layer mask, so
		// the physics query over road layers runs only when that collider misses.
		bool found = _cachedCollider && _cachedCollider.Raycast(ray, out hit, MaxDistance)
			|| Physics.Raycast(position, -Vector3.up, out hit, MaxDistance, _roadLayerMask);

		if (!found)
		{
			_cachedCollider = null;
			return false;
		}
		_cachedCollider = hit.collider;

		RoadCollider collider = hit.collider.GetComponent<RoadCollider>();
		// A hit counts only if its collider carries a RoadCollider with a mesh renderer, whose
		// material the sampler then reads.
		return collider != null && collider.meshRenderer != null;
	}

	private AmbientColor CacheAmbientAtPosition(Vector3 position)
	{
		AmbientColor ambient = new AmbientColor();

		RaycastHit hit;

		var top = Color.clear;
		var bottom = Color.clear;

		for (int i = 0; i < SampleRate; ++i)
		{
			for (int j = 0; j < SampleRate; ++j)
			{				
				// Samples a 10 by 10 grid over a 2 by 2 unit square centred on position: i = 0
				// gives an offset of (0.05 - 0.5) * 2 = -0.9, and i = 9 gives 0.9.
				var offset = new Vector3((i + 0.5f) / SampleRate - 0.5f, 0.0f, (j + 0.5f) / SampleRate - 0.5f) * SampleSize;
				if (RayCast(position + offset, out hit))
				{					
					Texture2D albedoTexture = null;
					var rend = hit.collider.GetComponent<RoadCollider>().meshRenderer;

					try
					{
						albedoTexture = (Texture2D) rend.sharedMaterial.mainTexture;
					}
					catch (Exception)
					{
						if (!_errorLogged)
						{
							BuildLog.LogError("Can't find albedo " + position, BuildLog.Verbosity.High);
						}
						_errorLogged = true;
						continue;
					}

					ValidateTexture(albedoTexture);

					Texture2D lightmapTexture = null;
					try
					{
						lightmapTexture = (Texture2D) rend.sharedMaterial.GetTexture(_lightMapNameId);
					}
					catch (Exception)
					{
						if (!_errorLogged)
						{
							BuildLog.LogError("Can't find lightmap " + position, BuildLog.Verbosity.High);
						}
						_errorLogged = true;
						continue;
					}
					ValidateTexture(lightmapTexture);

					// The lightmap is read at the second UV set and the albedo at the first. Top
					// is the light alone; bottom is the light times the road colour.
					var lightmapSample = lightmapTexture.GetPixelBilinear(hit.textureCoord2.x, hit.textureCoord2.y);
					var albedoSample = albedoTexture.GetPixelBilinear(hit.textureCoord.x, hit.textureCoord.y);

					top += lightmapSample;
					bottom += lightmapSample * albedoSample;
				}
				else
				{
					// Points with no road below count as full white light.
					top += Color.white;
					bottom += Color.white;
				}
			}
		}
		
		ambient.Top = top / (SampleRate * SampleRate);
		ambient.Bottom = bottom / (SampleRate * SampleRate);

		return ambient;
	}

	private void SampleInternal(out Color bottom, out Color top, int track, float splinePosition)
	{
		// Maps 0..1 onto the colour array. With 101 entries, 0.253 gives 25.3, which blends
		// entries 25 and 26 with factor 0.3. At 1, both indices are 100.
		var position = Mathf.Clamp01(splinePosition) * (_ambientSplineCache[track].Colors.Length - 1);
		var first = Mathf.FloorToInt(position);
		var second = Mathf.CeilToInt(position);
		var lerpParam = position - first;

		var firstAmbient = _ambientSplineCache[track].Colors[first];
		var secondAmbient = _ambientSplineCache[track].Colors[second];

		bottom = Color.Lerp(firstAmbient.Bottom, secondAmbient.Bottom, lerpParam);
		top = Color.Lerp(firstAmbient.Top, secondAmbient.Top, lerpParam);		
	}

	private void InitCarAOShadowManager()
	{
		CarAOManager.Init();
	}

	public void Build()
	{
		_errorLogged = false;

		if (_tracks == null || _tracks.TracksNum == 0)
		{
			BuildLog.LogError("Scene doesn't contain TrackControl component, unable to build ambient cache.", BuildLog.Verbosity.High);
			return;
		}

		if (_roadLayerMask == -1)
		{
			BuildLog.LogError("Cant find road layer mask, unable to build ambient cache.", BuildLog.Verbosity.High);
			return;
		}

		_textures = new List<Texture2D>();
		_valid = true;
		try
		{
			_ambientSplineCache = new SplineAmbient[_tracks.TracksNum];

			for (int i = 0; i < _ambientSplineCache.Length; ++i)
			{
				_tracks.tracks[i].CreateCache(null, false);
				// One entry per whole unit of spline length, spread evenly from parameter 0 to 1.
				_ambientSplineCache[i] = new SplineAmbient((int)_tracks.tracks[i].Length);
				for (int j = 0; j < _ambientSplineCache[i].Colors.Length; ++j)
				{
					var param = (float)j / (_ambientSplineCache[i].Colors.Length - 1);
					var position = _tracks.tracks[i].GetPositionOnSpline(param);
					// Rays start one unit above the spline point and are cast downward onto the
					// road.
					position.y += 1.0f;
					_ambientSplineCache[i].Colors[j] = CacheAmbientAtPosition(position);
				}
			}
		}
		catch (Exception)
		{
			_valid = false;
			throw;
		}
		finally
		{
			_textures = null;
		}
	}

	public void Sample(out Color bottom, out Color top, CarDragRace car)
	{
		var tFrom = car.desiredTrack.from.trackId;
		var tPrim = car.desiredTrack.primary.trackId;

		var dFrom = Mathf.Abs(car.desiredTrack.from.signedDist);		
		var dPrim = Mathf.Abs(car.desiredTrack.primary.signedDist);

		if (car.desiredTrack.from.position == null || car.desiredTrack.primary.position == null)
		{
			BuildLog.Log("null", BuildLog.Verbosity.High);
		}

		var posFrom = car.desiredTrack.from.position != null ? car.desiredTrack.from.position.globalPosition : 0.0f;
		var posPrim = car.desiredTrack.primary.position != null ? car.desiredTrack.primary.position.globalPosition : 0.0f;		

		Color fBottom, fTop;
		SampleInternal(out fBottom, out fTop, tFrom, posFrom);

		var sBottom = fBottom;
		var sTop = fTop;
		if (tFrom != tPrim)
		{
			SampleInternal(out sBottom, out sTop, tPrim, posPrim);
		}

		float lerpParam = 0.0f;
		// The blend toward the primary track grows with distance from the from track. dFrom 1 and
		// dPrim 3 give 0.25, and dFrom 0 keeps the from colour.
		if (dFrom != 0.0f)
			lerpParam = dFrom / (dFrom + dPrim);

		bottom = Color.Lerp(fBottom, sBottom, lerpParam);
		// Luma weights 0.299, 0.587 and 0.114. Saturation 1 keeps the colour and 0 gives pure
		// gray; the multiplier then scales the result.
		float gray = bottom.r * 0.299f + bottom.g * 0.587f + bottom.b * 0.114f;
		var gbottom = new Color(gray, gray, gray, gray);
		bottom = (gbottom * (1.0f - _bottomSaturation) + bottom * _bottomSaturation) * _bottomMult;

		top = Color.Lerp(fTop, sTop, lerpParam);
		gray = top.r * 0.299f + top.g * 0.587f + top.b * 0.114f;
		var gtop = new Color(gray, gray, gray, 1.0f);
		top = (gtop * (1.0f - _topSaturation) + top * _topSaturation) * _topMult;
	}

	public void SampleTraffic(out Color bottom, out Color top, TrafficAgent traffic)
	{
		// Agents whose track index lies outside the cache get white for both colours.
		if (traffic.TrackId() < 0 || traffic.TrackId() > _ambientSplineCache.Length - 1)
		{
			bottom = Color.white;
			top = Color.white;
			return;
		}

		SampleInternal(out bottom, out top, traffic.TrackId(), traffic.Position());
		bottom = bottom * _trafficMult;
		top = top * _trafficMult;
	}
}

[Serializable]
public class SplineAmbient
{
	[SerializeField]
	AmbientColor[] _colors;

	public SplineAmbient(int length)
	{
		_colors = new AmbientColor[length];
	}

	public AmbientColor[] Colors
	{
		get
		{
			return _colors;
		}
		set
		{
			_colors = value;
		}
	}


}

[Serializable]
public struct AmbientColor
{
	/// <summary>
	/// Colours are stored as Color32, so baked values are clamped to 0..1 and quantized to 8 bits
	/// per channel.
	/// </summary>
	[SerializeField]
	Color32 _top;
	[SerializeField]
	Color32 _bottom;

	public Color32 Top
	{
		get
		{
			return _top;
		}
		set
		{
			_top = value;
		}
	}
	public Color32 Bottom
	{
		get
		{
			return _bottom;
		}
		set
		{
			_bottom = value;
		}
	}
}
