// Plain stand-in for the game's engine-sound player (no engine sound is synthesized): it holds the
// car's master volume, and keeps the fading and clip helpers the music and traffic sounds use.
using System;
using UnityEngine;

public class CarSound : MonoBehaviour
{
	[Serializable]
	public class AudioClipExt
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;

		/// <summary>
		/// time sets the playback position in seconds; with setClip false the source keeps its
		/// current clip.
		/// </summary>
		public void Apply(AudioSource source, float volumeScale, float time, bool setClip)
		{
			if (setClip)
				source.clip = clip;
			source.volume = volume * volumeScale;
			source.pitch = pitch;
			source.time = time;
		}
	}

	/// <summary>
	/// FadeIn raises value to 1 and then reports Play; FadeOut lowers it to 0, then stops the
	/// source and reports Stopped. Update returns the current level.
	/// </summary>
	public class Fading
	{
		public enum State
		{
			Stopped,
			FadeIn,
			Play,
			FadeOut
		}

		State state;
		float value;
		float speed;

		public Fading(State state, float value)
		{
			this.state = state;
			this.value = value;
		}

		public bool IsActive
		{
			get { return state == State.Play || state == State.FadeIn; }
		}

		public bool IsChanging
		{
			get { return state == State.FadeIn || state == State.FadeOut; }
		}

		public void FadeIn(float time, AudioSource source, bool fromZero)
		{
			if (fromZero)
				value = 0f;
			state = State.FadeIn;
			// Speed is full range per second; e.g. time 0.5 from zero reaches 1 after 0.5 s. A
			// zero or negative time completes on the next Update.
			speed = time > 0f ? 1f / time : float.PositiveInfinity;
			if (source && !source.isPlaying)
				source.Play();
		}

		public void FadeOut(float time, AudioSource source)
		{
			// A stopped fader ignores FadeOut, so a source that was never started isn't touched.
			if (state == State.Stopped)
				return;
			state = State.FadeOut;
			speed = time > 0f ? 1f / time : float.PositiveInfinity;
		}

		public float Update(float dt, AudioSource source)
		{
			if (state == State.FadeIn)
			{
				value = Mathf.Min(1f, value + speed * dt);
				if (value >= 1f)
					state = State.Play;
			}
			else if (state == State.FadeOut)
			{
				value = Mathf.Max(0f, value - speed * dt);
				if (value <= 0f)
				{
					state = State.Stopped;
					if (source)
						source.Stop();
				}
			}
			return value;
		}
	}

	public float volume = 1f;
}
