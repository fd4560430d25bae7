// Plain stand-in for the decal map baker (rendering): it makes blank layers and records what it was
// asked to draw.
using UnityEngine;

public class DecalMapBuilder
{
	readonly Transform _car;
	/// <summary>
	/// Target of the current edit, set by beginEdit and cleared by endEdit.
	/// </summary>
	RenderTexture _editTarget;

	public CarDecalLayers cachedLayers;
	public DecalView cachedView;
	public int cachedLayer;

	public DecalMapBuilder(Transform car, Mesh decalFillMesh)
	{
		_car = car;
	}

	public ProjectionPlane getProjectionPlane(DecalView view)
	{
		// Plane coordinates are in the car's local space, taken from its transform at the moment
		// of the call.
		return new ProjectionPlane { view = view, worldToPlane = _car.worldToLocalMatrix };
	}

	public RenderTexture precomputeForAllViews(CarDecalLayers layers)
	{
		// Each call allocates a new square ARGB32 texture of QualityManager.paintMapSize with no
		// depth buffer; no layers are drawn into it.
		return new RenderTexture(QualityManager.paintMapSize, QualityManager.paintMapSize, 0, RenderTextureFormat.ARGB32);
	}

	public void beginEdit(RenderTexture staticPaintMap)
	{
		_editTarget = staticPaintMap;
	}

	public void cacheLayers(CarDecalLayers layers, DecalView view, int layer)
	{
		cachedLayers = layers;
		cachedView = view;
		cachedLayer = layer;
	}

	public void validateLayer(RenderTexture paintMap, CarDecalLayers layers, DecalView view, int layer, Texture2D ambientOcclusion)
	{
		FullScreenRenderer.setRT(paintMap);
		Graphics.DrawMeshNow(null, Matrix4x4.identity, layer);
		// Resetting the active target afterwards keeps later rendering from landing in paintMap.
		FullScreenRenderer.setRT(null);
	}

	public void endEdit()
	{
		_editTarget = null;
	}
}
