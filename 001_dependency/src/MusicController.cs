using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Enabling pushes this onto MusicPlayer's shared stack and disabling removes it. The highest
/// priority plays, and ties go to the one pushed later.
/// </summary>
public class MusicController : MonoBehaviour
{
    public List<AudioClip> musicClips;
    public bool loopSingle = false;

	// fade out of previous track
	public float fadeOut = 0.05f;
	// fade in of new track
	public float fadeIn = 0.05f;
	// fade out of car engine while music is playing
	public float longCarFadeOut = 0.4f;
	// fade in of car engine when music is muted
	public float carFadeIn = 0.05f;

    public float pitchFade = -48f;
    public float volume = 1f;
    public float musicSwitchTime = 1f;
	/// <summary>
	/// Stack order comes from priority; an id of 0 or more also blocks a second controller with the
	/// same id.
	/// </summary>
	public int priority = 100;

	// identification among stacked controllers, if do not change top controller
	public int id = -1;

    void OnEnable()
    {
        MusicPlayer.Push(this);
    }

    void OnDisable()
    {
        MusicPlayer.Pop(this);
    }
}
