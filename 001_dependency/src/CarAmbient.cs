/*
 * Feeds each car's materials a bottom ambient colour and half the top-minus-bottom difference,
 * sampled from CarAmbientCache along the track its CarDragRace or TrafficAgent is on. Awake finds
 * the owner, collects the materials that have the bottom-ambient property and uploads a first
 * sample. Update then eases toward fresh samples and re-uploads only on visible change. Static
 * fields cache the main camera once per frame for all instances, and objects behind the camera or
 * far from it skip updates.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarAmbient : MonoBehaviour 
{
	private const float Threshold = 3.0f / 255.0f;
	private const float LerpParam = 0.3f;

	private const float OptimizeDistance = 50.0f;
	private const int DesiredFPS = 30;
	/// <summary>
	/// Far objects update once every ScatterFrameCount frames, staggered across instances.
	/// </summary>
	private const int ScatterFrameCount = 4;

	private static Camera _cachedCamera;
	private static Vector3 _camPosition;
	private static Vector3 _camForward;
	/// <summary>
	/// Next stagger slot to hand out; instances get 0, 1, 2, 3, 0 and so on in creation order.
	/// </summary>
	private static int _prevScatterFrameIndex;

	private List<Material> _materials = new List<Material>();

	[SerializeField]
	bool _optimizeByDistance = true;
	[SerializeField]
	bool _optimizeByFrustum = true;
	[SerializeField]
	Color _bottom;
	[SerializeField]
	Color _top;

	[SerializeField]
	private bool _trafficVisual = false;

	private bool IsTraffic { get { return _trafficVisual || _traffic; } }

	private static int _frameStamp = -1;

	private int	_scatterFrameIndex;
	private Transform _cachedTransform;

	private float _ambientPrev = 1.0f;

	Color _bottomPrev;
	Color _topPrev;

	private Color _rawBottom;
	private Color _rawTop;

	private int	_bottomId;
	private int	_topMinusBottomHalfId;

	private float _lerp;

	private float _zExtends;

	private CarDragRace _car;
	private TrafficAgent _traffic;

	private CachedSpline.SplinePosition _splinePosition;

	public void SetupNewTraffic(TrafficAgent traffic)
	{
		_traffic = traffic;
		_zExtends = _traffic.GetComponent<Collider>().bounds.extents.z;
		InitAmbientColors();
	}

	private void InitAmbientColors()
	{
		if (IsTraffic)
		{
			CarAmbientCache.Cache.SampleTraffic(out _rawBottom, out _rawTop, _traffic);
		}
		else
		{
			CarAmbientCache.Cache.Sample(out _rawBottom, out _rawTop, _car);
		}

		_bottom = _rawBottom;
		_top = _rawTop;

		SetAmbientColor();
	}

	public float Ambient
	{
		// Each read advances the smoothing. When the top gray reaches LightMapBlendFactor times
		// TopMult, the value moves 20% toward MaxShadow; otherwise it moves 10% toward MinShadow.
		get
		{
			float ambient = _top.grayscale;
			if (ambient >= CarShadowManager.Instance.LightMapBlendFactor * CarAmbientCache.Cache.TopMult)
			{
				ambient = Mathf.Lerp(_ambientPrev, CarShadowManager.Instance.MaxShadow, 0.2f);
				_ambientPrev = ambient;
			}
			else
			{
				ambient = Mathf.Lerp(_ambientPrev, CarShadowManager.Instance.MinShadow, 0.1f);
				_ambientPrev = ambient;
			}
			return ambient;
		}
	}

	private void Awake()
	{
		_cachedTransform = transform;
		_scatterFrameIndex = _prevScatterFrameIndex;
		_prevScatterFrameIndex = (_prevScatterFrameIndex + 1) % ScatterFrameCount;

		_topMinusBottomHalfId = Shader.PropertyToID("_TopMinusBottomHalfAmbient");
		_bottomId = Shader.PropertyToID("_BottomAmbient");

		// CollectMaterials runs before _traffic is looked up below, so here IsTraffic depends only
		// on _trafficVisual.
		CollectMaterials();

		if (CarAmbientCache.Cache == null || !CarAmbientCache.Cache.Valid)
		{
			Debug.LogError("CarAmbientCache wasn't found!");

			DisableAmbient();
			enabled = false;
			return;
		}

		// Lerp speed per second. Smoothness 0.3 gives 9, which at 30 fps means a factor of 0.3 per
		// frame.
		_lerp = CarAmbientCache.Cache.Smoothness * DesiredFPS;

		_car = GetComponent<CarDragRace>();
		
		_traffic = GetComponent<TrafficAgent>();
		if (_car == null && _traffic == null)
		{
			//try to find traffic in any parent (for example in case of Child modes, visualisation is in a child go)
			var currentParent = transform.parent;
			while (_traffic == null && currentParent != null)
			{
				_traffic = currentParent.gameObject.GetComponent<TrafficAgent>();
				currentParent = currentParent.parent;
			}
			if (_traffic != null)
			{
				_zExtends = _traffic.GetComponent<Collider>().bounds.extents.z;
			}
		}
		else
		{
			_zExtends = GetComponent<Collider>().bounds.extents.z;
		}

		if (_car == null && _traffic == null)
		{
			// A traffic visual with no agent returns without disabling itself and without a first
			// sample; SetupNewTraffic supplies both.
			if (_trafficVisual)
				return;

			DisableAmbient();

			Debug.LogError("Can't find CarDragRace or TrafficAgent components");
			return;
		}

		InitAmbientColors();
	}

	void SetAmbientColor()
	{		
		_bottomPrev = _bottom;
		_topPrev = _top;

		// Materials get bottom and half the difference: bottom 0.2 and top 0.6 give 0.2.
		var middleToTopSwitcher = (_top - _bottom) / 2.0f;

		for (int i = 0; i < _materials.Count; ++i)
		{
			_materials[i].SetColor(_bottomId, _bottom);
			_materials[i].SetColor(_topMinusBottomHalfId, middleToTopSwitcher);
		}
	}

	void Update()
	{
		if (OptimizeUpdate())
		{
			return;
		}

		if (_traffic != null)
		{
			CarAmbientCache.Cache.SampleTraffic(out _rawBottom, out _rawTop, _traffic);
		}
		else
		{
			CarAmbientCache.Cache.Sample(out _rawBottom, out _rawTop, _car);
		}

		// Color.Lerp clamps its factor to 1, so a long frame snaps straight to the sample.
		_bottom = Color.Lerp(_bottom, _rawBottom, _lerp * Time.deltaTime);
		_top = Color.Lerp(_top, _rawTop, _lerp * Time.deltaTime);

		// Materials are rewritten only once some RGB channel has drifted at least 3/255 from the
		// last uploaded colour.
		if (!ColorEqualsThreshold(ref _bottom, ref _bottomPrev) ||
			!ColorEqualsThreshold(ref _top, ref _topPrev))
		{
			SetAmbientColor();
		}
	}

	private bool OptimizeUpdate()
	{
		int currentFrame = Time.frameCount;
		if (_frameStamp != currentFrame)
		{
			_frameStamp = currentFrame;
			_cachedCamera = Camera.main;

			//cache frame dependent values:
			if (_cachedCamera != null)
			{
				_camPosition = _cachedCamera.transform.position;
				_camForward = _cachedCamera.transform.forward;
			}
		}

		if (_cachedCamera == null)
		{
			return false;
		}

		if (_optimizeByFrustum)
		{
			// The test point is the car's front, half the collider length ahead. A non-positive
			// dot with the camera forward puts it on or behind the camera plane.
			var cameraToPointVector = _cachedTransform.position + (_cachedTransform.forward * _zExtends) - _camPosition;
			var cosTheta = Vector3.Dot(cameraToPointVector, _camForward);
			if (cosTheta <= 0)
			{
				return true;
			}
		}

		if (_optimizeByDistance)
		{
			var distance = (_cachedTransform.position - _camPosition).sqrMagnitude;

			//check distance is out of threshold and current frame doesn't match scatter frame
			if (distance > OptimizeDistance*OptimizeDistance && currentFrame % ScatterFrameCount != _scatterFrameIndex)
			{
				return true;
			}
		}

		return false;
	}

	private bool ColorEqualsThreshold(ref Color lhs, ref Color rhs)
	{
		return Mathf.Abs(lhs.r - rhs.r) < Threshold 
			&& Mathf.Abs(lhs.g - rhs.g) < Threshold
			&& Mathf.Abs(lhs.b - rhs.b) < Threshold;
	}

	private void CollectMaterials()
	{
		_materials.Clear();

		var renderers = GetComponentsInChildren<MeshRenderer>();
		
		foreach(var rend in renderers)
		{
			// Traffic takes renderer.materials, per-renderer instances, so each vehicle keeps its
			// own colours. Other cars write into the shared materials.
			var sharedMaterials = !IsTraffic ? rend.sharedMaterials : rend.materials;
			for (int j = 0; j < sharedMaterials.Length; ++j)
			{
				var material = sharedMaterials[j];
				if (material != null && material.HasProperty(_bottomId))
					_materials.Add(material);
			}
		}
	}

	public void DisableAmbient()
	{
		enabled = false;

		for (int i = 0; i < _materials.Count; ++i)
		{
			_materials[i].SetColor(_bottomId, Color.gray);
			_materials[i].SetColor(_topMinusBottomHalfId, Color.clear);
		}
	}
}
