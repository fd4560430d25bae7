/*
 * Plays clips from an inspector list at a set volume, either one chosen by index or a random pick
 * that avoids repeating the previous index.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnimationSoundEvent : MonoBehaviour 
{
    public float volume = 1.0f;
    public List<AudioClip> audioClips = new List<AudioClip>();

    public void Play(int clipNumber)
    {
        // Indices that are out of range and empty slots play nothing.
        if (clipNumber>=0 && clipNumber<audioClips.Count && audioClips[clipNumber]!=null)
            NGUITools.PlaySound(audioClips[clipNumber], volume);
    }

    public void PlayRandom()
    {
        AudioTools.PlayRandomSound(audioClips, volume);
    }
}
