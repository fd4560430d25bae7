/*
 * The static Play call plays the AudioSource of the most recently awoken instance, and does
 * nothing when there is none.
 */
using UnityEngine;

public class PlaySoundCarStarter : MonoBehaviour
{
	public AudioSource source;

	static PlaySoundCarStarter instance;

	void Awake()
	{
		instance = this;
	}

	public static void Play(string clipName)
	{
		if (instance && instance.source)
			instance.source.Play();
	}
}
