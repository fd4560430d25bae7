// Plain stand-in for a running particle effect (rendering): it knows whether it still plays.
using UnityEngine;

public class FxContainer : MonoBehaviour
{
	public bool playing;

	public void Play()
	{
		playing = true;
	}

	public void Stop()
	{
		playing = false;
	}
}
