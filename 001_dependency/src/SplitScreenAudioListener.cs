/*
 * Exposes the most recently awakened listener as Instance, clearing it only when that one is
 * destroyed.
 */
using UnityEngine;

public class SplitScreenAudioListener : MonoBehaviour
{
	public static SplitScreenAudioListener Instance { get; private set; }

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
