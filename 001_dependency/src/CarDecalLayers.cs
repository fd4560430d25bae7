/*
 * Describes decals placed on a car and groups them into per-view lists. CarDecalDesc holds one
 * decal's pack and decal ids, color, rotation, scale, position and flip. CarDecalLayers keeps one
 * ordered list per view (left, top, right) under an integer id and is built only through Create.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CarDecalDesc
{
    public bool flipped = false;
    public string packId;
    public string decalId;
    public Color32 color = Color.white;
    public float angle = 90f;
    public float scale = 1f;
    public float x = 0.7f;
    public float y = 0.5f;


    /// <summary>
    /// Sets only the ids; placement and color keep their field defaults.
    /// </summary>
    public void Init(string packId, string decalId)
    {
        this.packId = packId;
        this.decalId = decalId;
    }

    public void CopyFrom(CarDecalDesc srcDesc)
    {
        color = srcDesc.color;
        angle = srcDesc.angle;
        scale = srcDesc.scale;
        x = srcDesc.x;
        y = srcDesc.y;
        flipped = srcDesc.flipped;
        packId = srcDesc.packId;
        decalId = srcDesc.decalId;
    }
}

[System.Serializable]
public class CarDecalLayers
{
    private CarDecalLayers(int id)
    {
        _id = id;
    }

    [SerializeField]
    int _id;
    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public static CarDecalLayers Create(int id)
    {
        return new CarDecalLayers(id);
    }
    
    [SerializeField]
    List<CarDecalDesc> viewLeft = new List<CarDecalDesc>();
    [SerializeField]
    List<CarDecalDesc> viewTop = new List<CarDecalDesc>();
    [SerializeField]
    List<CarDecalDesc> viewRight = new List<CarDecalDesc>();

    /// <summary>
    /// Any index that is neither LEFT nor TOP, including out-of-range values, selects the right
    /// view; the live list is returned, so edits to it change this object.
    /// </summary>
    public List<CarDecalDesc> GetLayersForView(int viewIndex)
    {
        if (viewIndex == ((int)DecalView.LEFT))
            return viewLeft;
        else if(viewIndex == ((int)DecalView.TOP))
            return viewTop;
        else
            return viewRight;
    }

	public void Add(CarDecalLayers layersToAdd)
	{
		if (layersToAdd == null)
		{
			return;
		}

        // A null or empty list is replaced by a fresh one before appending; a non-empty list is
        // appended to in place.
        if (viewLeft == null || viewLeft.Count == 0) viewLeft = new List<CarDecalDesc>();
        viewLeft.AddRange(layersToAdd.viewLeft);

        if (viewRight == null || viewRight.Count == 0) viewRight = new List<CarDecalDesc>();
        viewRight.AddRange(layersToAdd.viewRight);

        if (viewTop == null || viewTop.Count == 0) viewTop = new List<CarDecalDesc>();
        viewTop.AddRange(layersToAdd.viewTop);
	}

	/// <summary>
	/// Stores the caller's list itself rather than a copy, and routes indices the same way as
	/// GetLayersForView.
	/// </summary>
	public void SetLayersForView(int viewIndex, List<CarDecalDesc> layerInfo)
	{
		if (viewIndex == ((int)DecalView.LEFT))
		{
            viewLeft = layerInfo;
        }
		else if (viewIndex == ((int)DecalView.TOP))
		{
            viewTop = layerInfo;
		}
        else
        {
            viewRight = layerInfo;
		}
    }

	public void Clear()
	{
		viewLeft.Clear();
		viewTop.Clear();
		viewRight.Clear();
	}
}
