using UnityEngine;

public class GarageInitializer : MonoBehaviour
{
	public static GarageInitializer Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}
}
