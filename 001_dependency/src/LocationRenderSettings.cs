// Plain stand-in for a location's lighting set-up (rendering): reflection cubemaps and the key light
// colour, as the scene sets them.
using UnityEngine;

public class LocationRenderSettings : MonoBehaviour
{
	public static LocationRenderSettings instance;

	public Cubemap[] ReflectionMapCube = new Cubemap[5];
	public Color LightSource1 = Color.white;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public static Color GetLightColor(Color light)
	{
		return light;
	}
}
