using UnityEngine;

public class CarInfoDesk : MonoBehaviour
{
	public static CarInfoDesk Instance { get; private set; }

	public bool bankButtonEnable;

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
