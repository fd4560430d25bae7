using UnityEngine;

// Shadow strength limits for cars: lit cars fade to MaxShadow, cars in shade to MinShadow.
public class CarShadowManager : MonoBehaviour
{
	static CarShadowManager _instance;

	public float LightMapBlendFactor = 0.5f;
	public float MaxShadow = 1f;
	public float MinShadow = 0.3f;

	public static CarShadowManager Instance
	{
		get
		{
			if (_instance == null)
				_instance = FindObjectOfType<CarShadowManager>() ?? new GameObject("CarShadowManager").AddComponent<CarShadowManager>();
			return _instance;
		}
	}
}
