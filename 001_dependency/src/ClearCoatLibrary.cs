// Plain stand-in for the clear-coat shading library (rendering): each coat gives the colours it is
// handed and its own reflection slot; no coat tables.
using UnityEngine;

public class ClearCoatLibrary
{
	static ClearCoatLibrary _instance;

	public static ClearCoatLibrary instance
	{
		get { return _instance ?? (_instance = new ClearCoatLibrary()); }
	}

	public ClearCoatSetupData CreateSetupData(ClearCoatType type, Color[] colors)
	{
		var data = new ClearCoatSetupData();
		data.type = type;
		data.reflectionType = (int)type;
		data.diffuseColor = (Color[])colors.Clone();
		data.specularColor2 = (Color[])colors.Clone();
		data.fresnelConstants = new Vector4(0.04f, 1f, 5f, (int)type);
		return data;
	}

	public static ClearCoatSetupData CreateSetupData(ClearCoatDesc desc)
	{
		return instance.CreateSetupData(desc.type, desc.colors);
	}
}
