/*
 * Renders a car's paint map, a RenderTexture built from its visual settings, and feeds it with
 * clear-coat and lighting data to the body material and to the materials of child CarCustomPaint
 * parts. Validate takes a bit mask of what changed and reruns only the matching steps: painting
 * the map through CarStaticPaintMap and DecalMapBuilder, setting fresnel constants and reflection
 * cubemaps, regenerating specular cubemaps, and tinting specular colors by the scene light. Three
 * modes shape the painting step. A full rebuild is the default. Color editing between
 * BeginColorEdit and EndColorEdit reuses a precomputed aerography layer. Decal editing between
 * BeginDecalsEdit and EndDecalsEdit redraws only the selected layer.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(CarStaticPaintMap))]
[AddComponentMenu("CarVisual/CarPaint")]
[ExecuteInEditMode]
public class CarPaint: MonoBehaviour, ICopyConstructible<CarPaint>
{
	/// <summary>
	/// Bit flags for Validate that combine with OR; ValidateAll (31) has all five bits set.
	/// </summary>
	public const uint ValidateColors = 1u;
	public const uint ValidateStaticDecals = 2u;
	public const uint ValidateClearCoat = 4u;
	public const uint ValidateDynamicDecals = 8u;
	public const uint ValidateLightingEnv = 16u;
	public const uint ValidateAll = 31u;

	[SerializeField]
	bool[] _isDetailPresent;
	
	[SerializeField]
	CarVisualSettings _settings;
	
	[SerializeField]
	CarStaticPaintMap _staticPaintMap;

	bool _settingsCopied;

	[SerializeField]
	Mesh _carPaintFillMesh;
	[SerializeField]
	CarCompactMesh _carPaintFillMeshCompact;
	[SerializeField]
	Mesh _decalFillMesh;
	[SerializeField]
	CarCompactMesh _decalFillMeshCompact;

	/// <summary>
	/// Shared by all instances and filled once with the ids of _SpecularColor20, _SpecularColor21
	/// and so on, one per paint detail.
	/// </summary>
	static int[] _specularColorPropertyID;

	RenderTexture	_paintMap;
	Material		_material;

	enum Mode
	{
		FullValidate,
		EditColor,
		EditDecals
	}
	CarCustomPaint[] _customPaint;

	/// <summary>
	/// Chooses how ValidatePaintMap redraws; each Begin call switches it and the matching End call
	/// resets it to FullValidate.
	/// </summary>
	Mode	_mode = Mode.FullValidate;
	RenderTexture	_precomputedAerographyLayer;
	RenderTexture	_precomputedStaticPaintMap;
	DecalView		_decalViewToEdit;
	int				_decalLayerToEdit;

	DecalMapBuilder _decalMapBuilder;

	bool forceUpdate;

	/// <summary>
	/// Decodes both compact fill meshes ahead of time so that the first validation does not pay for
	/// it.
	/// </summary>
	public void WarmupGeometry()
	{
		if (_carPaintFillMeshCompact != null)
		{
			_carPaintFillMeshCompact.Decode();
		}

		if (_decalFillMeshCompact != null)
		{
			_decalFillMeshCompact.Decode();
		}
	}

	public ProjectionPlane GetProjectionPlane(DecalView view)
	{
		var builder = new DecalMapBuilder(transform, _decalFillMeshCompact.mesh);
		var result = builder.getProjectionPlane(view);
		builder = null;
		return result;
	}

	public CarVisualSettings Settings
	{
		get
		{
			// In play mode the first read clones the settings asset and hands the clone to the
			// static paint map, so later edits stay on this car instead of the shared asset;
			// SettingsShared skips the clone.
			if (Application.isPlaying && !_settingsCopied)
			{
				_settingsCopied = true;
				_settings = Instantiate(_settings);
				_staticPaintMap.Settings = _settings;
			}
			return _settings;
		}
		set
		{
			_settings = value;
		}
	}

	public CarVisualSettings SettingsShared
	{
		get
		{
			return _settings;
		}
	}

	public ClearCoatType clearCoatType
	{
		get
		{
			return _settings.Paint.clearCoatType;
		}
		set
		{
			_settings.Paint.clearCoatType = value;
		}
	}

	public bool[] isDetailPresent
	{
		get { return _isDetailPresent; }
		set { _isDetailPresent = value; }
	}

	CarCustomPaint[] customPaints
	{
		get
		{
			// Looked up once; CarCustomPaint components added to children later are not picked up.
			if (_customPaint == null)
			{
				_customPaint = GetComponentsInChildren<CarCustomPaint>();
			}
			return _customPaint;
		}
	}

	public void Update()
	{
		if (forceUpdate)
		{
			forceUpdate = false;
			Validate(ValidateAll);
		}
	}

	void SetPaintMapToMaterials()
	{
		_material.SetTexture("_PaintMap", _paintMap);

		foreach (var paintCustom in customPaints)
		{
			paintCustom.material.SetTexture("_PaintMap", _paintMap);
		}
	}

	void ValidateGfxResources()
	{
		if (_material == null)
		{
			MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();
			_material = renderer.sharedMaterial;
		}

		if (_paintMap == null)
		{
			_paintMap = new RenderTexture(QualityManager.paintMapSize, QualityManager.paintMapSize, 0, RenderTextureFormat.ARGB32);
			_paintMap.name = "PaintMap." + _settings.name;
			SetPaintMapToMaterials();
		}

		// In the editor the paint map is rebound on every call, not only when it is first created.
		if(Application.isPlaying == false)
		{
			// GC fix
			// Since paintMap saves in scene, we're leaving generated stuff after reopening scene or changing play mode.
			// This code assigns paintMap to existing materials on scene open
			SetPaintMapToMaterials();
		}

		if (_specularColorPropertyID == null)
		{
			_specularColorPropertyID = new int[CarPaintDetailHelper.DetailCount];
			for (int i = 0; i < _specularColorPropertyID.Length; i++)
			{
				_specularColorPropertyID[i] = Shader.PropertyToID("_SpecularColor2" + i);
			}
		}
	}

	CarStaticPaintMap.SetupData CreateSetupData()
	{
		ClearCoatLibrary coatLibrary = ClearCoatLibrary.instance;
		
		CarStaticPaintMap.SetupData entry = new CarStaticPaintMap.SetupData();


		Color[] detailColorLayers = new Color[CarPaintDetailHelper.DetailCount];
		for (int i = 0; i < CarPaintDetailHelper.DetailCount; i++)
		{
			// Index i walks the CarPaintDetail values from 0 to DetailCount - 1, giving one color
			// per detail.
			detailColorLayers[i] = _settings.Paint[(CarPaintDetail)i];
		}
		
		entry.data = coatLibrary.CreateSetupData(clearCoatType, detailColorLayers);
		entry.fillMesh = _carPaintFillMeshCompact.mesh;
		entry.material = _material;

		return entry;
	}

	void OnDestroy()
	{
		_carPaintFillMeshCompact.CleanUp();
		if (_decalFillMeshCompact != null)
		{
			_decalFillMeshCompact.CleanUp();
		}
		DestroyImmediate(_paintMap);
		
		// A precomputed aerography layer still held here means BeginColorEdit was not followed by
		// EndColorEdit.
		if (_precomputedAerographyLayer != null)
			Debug.LogError("EndColorEdit should be called in pair with BeginColorEdit");
	}
	
	CarStaticPaintMap.SetupData CreateCustomSetupData(CarCustomPaint customPaint)
	{
		CarStaticPaintMap.SetupData entry = new CarStaticPaintMap.SetupData();
		entry.data = ClearCoatLibrary.CreateSetupData(customPaint.clearCoatDesc);
		entry.fillMesh = customPaint.carPaintFillMesh;
		entry.material = customPaint.material;
		return entry;
	}

	CarStaticPaintMap.SetupData[] CreateSetupDataArray()
	{
		List<CarStaticPaintMap.SetupData> setupDataArray = new List<CarStaticPaintMap.SetupData>();

		// The body entry always comes first, followed by one entry per child custom paint, so
		// Validate applies every step to each painted part.
		setupDataArray.Add(CreateSetupData());

		foreach (var customPaint in customPaints)
		{
			setupDataArray.Add(CreateCustomSetupData(customPaint));
		}

		return setupDataArray.ToArray();
	}

	RenderTexture CreateRenderTarget()
	{
		RenderTexture result = new RenderTexture(QualityManager.paintMapSize, QualityManager.paintMapSize, 0, RenderTextureFormat.ARGB32);
		result.filterMode = FilterMode.Point;
		result.wrapMode = TextureWrapMode.Clamp;
		
		return result;
	}
	
	/// <summary>
	/// Renders the decal set for all views into a new texture that the caller owns and must
	/// destroy.
	/// </summary>
	public RenderTexture PrecomputeAerographyLayer()
	{
		RenderTexture aerography = null;
		var bakery = new DecalMapBuilder(transform, _decalFillMeshCompact.mesh);
		aerography = bakery.precomputeForAllViews(_settings.DecalSet);

		return aerography;
	}

	public void BeginColorEdit()
	{
		_mode = Mode.EditColor;
		// The aerography layer is computed once here, so each color change during editing only
		// repaints with it.
		_precomputedAerographyLayer = PrecomputeAerographyLayer();
	}
	public void EndColorEdit()
	{
		DestroyImmediate(_precomputedAerographyLayer);
		_mode = Mode.FullValidate;
		_settings.UnloadResources();
	}

	public void BeginDecalsEdit()
	{
		_mode = Mode.EditDecals;

		if (_staticPaintMap != null)
		{
			// The static paint is rendered once without aerography into its own target, and the
			// decal builder uses it as the base while single layers are redrawn.
			_precomputedStaticPaintMap = CreateRenderTarget();
			_staticPaintMap.applyForAllParts(_precomputedStaticPaintMap, CreateSetupDataArray(), null);
		}
		
		if (_decalFillMeshCompact != null)
		{
			_decalMapBuilder = new DecalMapBuilder(transform, _decalFillMeshCompact.mesh);
			_decalMapBuilder.beginEdit(_precomputedStaticPaintMap);
		}
	}

	public void SelectDecalToEdit(int view, int layerIndex)
	{
		switch (view)
		{
		case ((int)DecalView.LEFT):
			SelectDecalToEdit(DecalView.LEFT, layerIndex);
			break;
		case ((int)DecalView.TOP):
			SelectDecalToEdit(DecalView.TOP, layerIndex);
			break;
		case ((int)DecalView.RIGHT):
			SelectDecalToEdit(DecalView.RIGHT, layerIndex);
			break;
		}
	}

	public void SelectDecalToEdit(DecalView view, int layerIndex)
	{
		_decalViewToEdit = view;
		_decalLayerToEdit = layerIndex;

		// Before BeginDecalsEdit there is no builder, so only the selection is stored.
		if (_decalFillMeshCompact != null && _decalMapBuilder != null)
		{
			_decalMapBuilder.cacheLayers(_settings.DecalSet, _decalViewToEdit, _decalLayerToEdit);
			Validate(ValidateDynamicDecals);
		}
	}
	
	public void EndDecalsEdit()
	{
		if (_decalFillMeshCompact != null && _decalMapBuilder != null)
		{
			_decalMapBuilder.endEdit();			
			_decalMapBuilder = null;
		}
		
		DestroyImmediate(_precomputedStaticPaintMap);
		_mode = Mode.FullValidate;
		_settings.UnloadResources();
	}

	void ValidatePaintMap(CarStaticPaintMap.SetupData[] setupDataArray)
	{
		// Full mode builds a temporary aerography layer, paints with it and destroys it in the
		// same call.
		if (_mode == Mode.FullValidate)
		{
			var precomputedAerographyLayer = PrecomputeAerographyLayer();
			if (_staticPaintMap != null)
			{
				_staticPaintMap.applyForAllParts(_paintMap, setupDataArray, precomputedAerographyLayer);
			}
			DestroyImmediate(precomputedAerographyLayer);
			
			_settings.UnloadResources();
		}
		else if(_mode == Mode.EditColor)
		{
			if (_staticPaintMap != null)
			{
				_staticPaintMap.applyForAllParts(_paintMap, setupDataArray, _precomputedAerographyLayer);
			}
		}
		else if(_mode == Mode.EditDecals)
		{
			// Relies on the builder made by BeginDecalsEdit; only the selected view and layer are
			// redrawn onto the paint map.
			if (_decalFillMeshCompact != null)
			{
				_decalMapBuilder.validateLayer(_paintMap, _settings.DecalSet, _decalViewToEdit, _decalLayerToEdit, _settings.ambientOcclusion);
			}
		}
	}

	public void Validate(uint flags)
	{
		LocationRenderSettings locRenderSettings = LocationRenderSettings.instance;

		ValidateGfxResources();

		CarStaticPaintMap.SetupData[] setupDataArray = CreateSetupDataArray();

		// Example: ValidateLightingEnv (16) alone skips repainting and fresnel setup but still
		// regenerates specular cubemaps and tints specular colors; ValidateClearCoat (4) runs all
		// four steps.
		if ((flags & (ValidateColors | ValidateStaticDecals | ValidateClearCoat | ValidateDynamicDecals)) != 0)
		{
			ValidatePaintMap(setupDataArray);
		}

		if ((flags & ValidateClearCoat) != 0)
		{
			foreach (CarStaticPaintMap.SetupData setupData in setupDataArray)
			{
				setupData.material.SetVector("_FresnelConstants", setupData.data.fresnelConstants);

				if (locRenderSettings)
				{
					Cubemap reflectionMapCube = locRenderSettings.ReflectionMapCube[(int)setupData.data.reflectionType];
					if (reflectionMapCube != null)
					{
						setupData.material.SetTexture("_Emap", reflectionMapCube);
					}
				}
			}
		}

		if ((flags & ValidateLightingEnv) != 0 || (flags & ValidateClearCoat) != 0)
		{
			foreach (CarStaticPaintMap.SetupData setupData in setupDataArray)
			{
				// The old cubemap is read first so it can be released from the generator's cache
				// once the material holds the new one.
				Cubemap oldSpecCube = setupData.material.GetTexture("_SpecularCubemap") as Cubemap;

				Cubemap cubemap = SpecularCubemapGenerator.GenerateWithCache
						(setupData.data.specularColor1, setupData.data.shininess1
							, Color.black, setupData.data.shininess2
							, true);

				setupData.material.SetTexture("_SpecularCubemap", cubemap);
				SpecularCubemapGenerator.RemoveFromCache(oldSpecCube);
			}
		}

		if ((flags & ValidateColors) != 0 || (flags & ValidateClearCoat) != 0 || (flags & ValidateLightingEnv) != 0)
		{

			// Without location settings white is used, which leaves the specular colors unchanged.
			Color lightColor = locRenderSettings ? LocationRenderSettings.GetLightColor(locRenderSettings.LightSource1) : Color.white;

			foreach (var setupData in setupDataArray)
			{
				// _specularColorPropertyID has DetailCount entries, so specularColor2 is expected
				// to have no more than that.
				for (int j = 0; j < setupData.data.specularColor2.Length; j++)
				{
					setupData.material.SetColor(_specularColorPropertyID[j], setupData.data.specularColor2[j] * lightColor);
				}
			}
		}
	}

	void OnApplicationFocus(bool state)
	{
		if (state == true)
		{	// in case of lost device was unloaded => revalidate
			// Update sees the flag on the next frame and runs Validate(ValidateAll).
			forceUpdate = true;
		}
	}

	public void Compress(Bounds bounds)
	{
		// Both fill meshes are encoded with the same bounds, and the source references are cleared
		// so only the compact copies remain.
		_carPaintFillMeshCompact = new CarCompactMesh(_carPaintFillMesh, bounds);
		_carPaintFillMesh = null;

		_decalFillMeshCompact = new CarCompactMesh(_decalFillMesh, bounds);
		_decalFillMesh = null;
	}

	public void CopyFrom(CarPaint source)
	{
		// Settings already on this object are kept; the compact meshes are shared by reference
		// with the source.
		if (_settings == null)
		{
			_settings = source._settings;
		}
		_carPaintFillMeshCompact = source._carPaintFillMeshCompact;
		_decalFillMeshCompact = source._decalFillMeshCompact;

		_staticPaintMap = GetComponent<CarStaticPaintMap>();
		_isDetailPresent = source._isDetailPresent;
	}
}
