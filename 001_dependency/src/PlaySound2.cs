/*
 * Plays a clip once when a press begins and adds an AudioSource when none exists. The static
 * disableSound flag silences every instance.
 */
using UnityEngine;

public class PlaySound2 : MonoBehaviour
{
	public static bool disableSound;

	public AudioClip audioClip;

	[Range(0f, 1f)]
	public float volume = 1f;

	public void OnPress(bool isPressed)
	{
		if (!isPressed || disableSound || !enabled || audioClip == null)
		{
			return;
		}
		AudioSource source = GetComponent<AudioSource>();
		if (source == null)
		{
			source = gameObject.AddComponent<AudioSource>();
		}
		// The volume is scaled by NGUI's global volume: 0.5 × 0.8 plays at 0.4.
		source.PlayOneShot(audioClip, volume * NGUITools.soundVolume);
	}
}
