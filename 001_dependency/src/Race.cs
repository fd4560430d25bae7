using UnityEngine;

public class Race : MonoBehaviour
{
	public static Race Instance { get; private set; }

	public static bool IsRace()
	{
		return Instance != null;
	}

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
