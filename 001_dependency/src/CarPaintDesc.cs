/*
 * Describes a paint scheme by id and palette, and provides list lookups by id and the count of
 * paint details.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarPaintDesc
{
	[SerializeField]
	int _id;

	private CarPaintDesc(int id)
	{
		_id = id;
	}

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

	public static CarPaintDesc Create(int id)
	{
		return new CarPaintDesc(id);
	}

	public Texture2D        staticDecalMap;
	
	public ClearCoatType    clearCoatType;
	public int[]            detailIndexToColorIndex = new int[CarPaintDetailHelper.DetailCount];
	public Color[]          palette = new[]{ Color.white};
	
	public Color staticDecalColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);

	/// <summary>
	/// Two-step lookup, from detail to detailIndexToColorIndex to palette; by default every index
	/// is 0 and the palette holds only white, so every detail reads white.
	/// </summary>
	public Color this[CarPaintDetail detail]
	{
		get
		{
			return palette[detailIndexToColorIndex[(int)detail]];
		}
	}
}

public static class CarPaintDescHelper
{
	public static CarPaintDesc Get(this List<CarPaintDesc> paints, int id)
	{
		// Returns the first entry with a matching Id, or null when none matches.
		return paints.Find(a => a.Id == id);
	}

	public static CarVisualPreset Get(this List<CarVisualPreset> paints, int id)
	{
		return paints.Find(a => a.Id == id);
	}
}

public static class CarPaintDetailHelper
{
	static int	_detailCount;

	static CarPaintDetailHelper()
	{
		// One fewer than the number of values declared in CarPaintDetail.
		_detailCount = System.Enum.GetValues(typeof(CarPaintDetail)).Length - 1;
	}

	public static int DetailCount { get{return _detailCount;} }
}
