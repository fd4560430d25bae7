/*
 * Static audio helpers: random playback from a clip list through NGUITools, a field-by-field copy
 * of AudioSource settings, and a per-list picker that avoids repeating its previous index. The
 * shorter overloads pass into the three-argument PlayRandomSound with volume and pitch defaulting
 * to 1. That method asks the shared randomer for an index and skips null entries. The randomer
 * keys its memory by each list's hash code, so repeated calls with the same list share one
 * history.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public static class AudioTools 
{
    public static Randomer randomer = new Randomer();
    public static void PlayRandomSound(List<AudioClip> sounds)
    {
        PlayRandomSound(sounds, 1, 1);
    }

    public static void PlayRandomSound(List<AudioClip> sounds, float volume)
    {
        PlayRandomSound(sounds, volume, 1);
    }

    public static void PlayRandomSound(List<AudioClip> sounds, float volume, float pitch)
    {
        // A null or empty list plays nothing, so GetNextIdx is never asked to pick from zero
        // items.
        if (sounds!=null && sounds.Count>0)
        {
            var sound_idx = randomer.GetNextIdx(sounds);
            if (sounds[sound_idx] != null)
                NGUITools.PlaySound(sounds[sound_idx], volume, pitch);
        }
    }

    /// <summary>
    /// This is an extension method. With setClip false the target keeps its own clip, so the source
    /// acts only as a settings template.
    /// </summary>
    public static void CopyTo(this AudioSource src, AudioSource trg, bool setClip = true)
    {
        trg.dopplerLevel = src.dopplerLevel;
        trg.maxDistance = src.maxDistance;
        trg.minDistance = src.minDistance;
        if (setClip)
            trg.clip = src.clip;
        trg.panStereo = src.panStereo;
        trg.spatialBlend = src.spatialBlend;
        trg.pitch = src.pitch;
        trg.volume = src.volume;
        trg.playOnAwake = src.playOnAwake;
        trg.spread = src.spread;
        trg.loop = src.loop;
        trg.rolloffMode = src.rolloffMode;
        trg.bypassEffects = src.bypassEffects;
        trg.bypassListenerEffects = src.bypassListenerEffects;
        trg.bypassReverbZones = src.bypassReverbZones;
        trg.ignoreListenerPause = src.ignoreListenerPause;
        trg.ignoreListenerVolume = src.ignoreListenerVolume;
        trg.mute = src.mute;
        trg.priority = src.priority;
        trg.time = src.time;
        trg.timeSamples = src.timeSamples;
        trg.velocityUpdateMode = src.velocityUpdateMode;
        trg.volume = src.volume;
    }

    public class Randomer
    {
        /// <summary>
        /// Maps a list's hash code to the index returned for that list last time.
        /// </summary>
        Dictionary<int, int> lastValues;
        public Randomer()
        {
            lastValues = new Dictionary<int, int>();
        }

        //performs randomix with elimination of two successive occurences of one value
        public int GetNextIdx(System.Collections.IList list)
        {
            int idx = Random.Range(0, list.Count);
            var HashCode = list.GetHashCode();
            if (lastValues.ContainsKey(HashCode))
            {
                if (lastValues[HashCode] == idx)
                    idx = (idx == (list.Count - 1)) ? 0 : idx + 1;
                lastValues[HashCode] = idx;
            }
            else lastValues.Add(HashCode, idx);
            return idx;
        }
    }
}
