// Stand-in for the Unity engine's audio: nothing is heard; a source knows its clip, volume and whether
// it plays (a clip runs for its length on unscaled time unless it loops), and keeps the one-shot clips
// it was given.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum AudioRolloffMode
    {
        Logarithmic,
        Linear,
        Custom
    }

    public enum AudioVelocityUpdateMode
    {
        Auto,
        Fixed,
        Dynamic
    }

    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool mute;
        public bool playOnAwake = true;
        public float dopplerLevel = 1f;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        public float panStereo;
        public float spatialBlend;
        public float spread;
        public int priority = 128;
        public int timeSamples;
        public AudioRolloffMode rolloffMode;
        public AudioVelocityUpdateMode velocityUpdateMode;
        public bool bypassEffects;
        public bool bypassListenerEffects;
        public bool bypassReverbZones;
        public bool ignoreListenerPause;
        public bool ignoreListenerVolume;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();
        bool playing;
        float startedAt;

        public float time
        {
            get
            {
                float t = playing ? Time.unscaledTime - startedAt : 0f;
                return loop && clip != null && clip.length > 0f ? t % clip.length : t;
            }
            set => startedAt = Time.unscaledTime - value;
        }

        /// <summary>
        /// Pitch is not counted, so a clip at pitch 2 still counts as playing for its full length
        /// here, while Unity finishes it in half the time.
        /// </summary>
        public bool isPlaying => playing && clip != null && (loop || clip.length <= 0f || Time.unscaledTime - startedAt < clip.length);

        public void Play()
        {
            playing = clip != null;
            startedAt = Time.unscaledTime;
        }

        public void Stop() => playing = false;

        /// <summary>
        /// Only records the clip and drops volumeScale; Unity plays the clip on top of what the
        /// source is already playing.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => oneShots.Add(clip);
    }
}
