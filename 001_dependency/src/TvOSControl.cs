/*
 * Keeps the latest awakened instance in static Instance and shows or hides its GameObject.
 */
using UnityEngine;

public class TvOSControl : MonoBehaviour
{
	public static TvOSControl Instance { get; private set; }

	void Awake()
	{
		Instance = this;
	}

	void OnDestroy()
	{
		// Clears Instance only while it still points here, so an instance that replaced this one
		// stays registered.
		if (Instance == this)
			Instance = null;
	}

	public void SetActive(bool active)
	{
		gameObject.SetActive(active);
	}
}
