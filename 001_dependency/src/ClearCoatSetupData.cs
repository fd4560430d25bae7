// Plain stand-in for the clear-coat shading parameters (rendering): it holds what ClearCoatLibrary fills in.
using UnityEngine;

public class ClearCoatSetupData
{
	public ClearCoatType type;
	public Texture2D diffuseMap;
	public Texture2D specularMap;
	public int diffSpecTileCount = 1;
	public Color[] diffuseColor = new Color[0];
	public Vector4 fresnelConstants;
	public int reflectionType;
	public Color specularColor1 = Color.white;
	public float shininess1 = 1f;
	public float shininess2 = 1f;
	public Color[] specularColor2 = new Color[0];
}
