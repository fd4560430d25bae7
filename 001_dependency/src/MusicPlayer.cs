/*
 * A persistent singleton that plays background music for the highest-priority MusicController,
 * using two AudioSources to crossfade between tracks. Controllers join and leave through Push and
 * Pop as they are enabled and disabled, and the static stack is kept sorted by priority. Whenever
 * the top changes, DoStart copies that controller's clips, fade values and AudioSource settings
 * into the player. Update advances the fades with unscaled time, starts the next random track just
 * before the current one ends, and fades race car sounds. LateUpdate turns on the player's own
 * AudioListener only when the main camera has no enabled listener and split-screen audio is off.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicPlayer : MusicController
{
    public string CurrentController = string.Empty;

    static MusicPlayer _instance;
    static bool _exiting = false;
	/// <summary>
	/// Created lazily on first access. Once the live instance is destroyed this returns null from
	/// then on, so Push and Pop calls during shutdown do not create a new object.
	/// </summary>
	public static MusicPlayer Instance
	{
		get
		{
			if (_exiting)
			{
				return null;
			}
			if (_instance)
			{
				return _instance;
			}
			InitInstance();
			return _instance;
		}
	}
	static void InitInstance()
	{
		_instance = new GameObject("MusicPlayer").AddComponent<MusicPlayer>();
		DontDestroyOnLoad(_instance.gameObject);
		_instance.listener = _instance.gameObject.AddComponent<AudioListener>();
		// Starts disabled; LateUpdate decides whether it is needed.
		_instance.listener.enabled = false;

		// The two sources swap the current and next roles at every crossfade.
		_instance.current = _instance.Create();
		_instance.next = _instance.Create();
	}

	AudioListener listener;

    AudioSource current;
    AudioSource next;
    
    int currentClip;
    bool hasNext = false;

    /// <summary>
    /// Each fading object supplies the multiplier that Update applies to volume; carFading feeds
    /// Race.UpdateCarSounds instead.
    /// </summary>
    CarSound.Fading currentTrackFading = new CarSound.Fading(CarSound.Fading.State.Play, 1.0f);
    CarSound.Fading nextTrackFading = new CarSound.Fading(CarSound.Fading.State.Stopped, 0f);
    CarSound.Fading carFading = new CarSound.Fading(CarSound.Fading.State.Play, 1.0f);
    bool carFadingActive = false;

	/// <summary>
	/// Shared by all players and ordered by ascending priority, so the last entry is the one
	/// playing.
	/// </summary>
	static List<MusicController> stack = new List<MusicController>();

	void Start()
    {
	}

	void OnDestroy()
	{
		if (_instance == this)
		{
			_instance = null;
			_exiting = true;
		}
	}

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    AudioSource Create()
    {
        GameObject go = new GameObject("track");
        go.transform.parent = transform;
        AudioSource audio = go.AddComponent<AudioSource>();
        audio.loop = false;
        audio.volume = volume;
        audio.playOnAwake = false;
        audio.spatialBlend = 0f;
		audio.ignoreListenerPause = true;
        return audio;
    }

    public static void Push(MusicController ctrl)
	{
		MusicPlayer mp = Instance;
		if (!mp)
		{
			return;
		}
		mp._Push(ctrl);
	}

	void _Push(MusicController ctrl)
	{
		// A controller is rejected if it is already present, or if its non-negative id matches one
		// already stacked.
		if (stack.Contains(ctrl) || ctrl.id >= 0 && stack.FindIndex(c => c.id == ctrl.id) != -1)
		{
			return; // already exist
		}

		int pos = stack.Count;
		// Scans down from the top and stops above the first entry with lower or equal priority, so
		// among equal priorities the newcomer goes on top. For example, priorities [50, 100] plus
		// a new 100 gives [50, 100, new 100].
		for (; pos > 0; pos--)
		{
			if (ctrl.priority >= stack[pos-1].priority)
			{
				break;
			}
		}

		stack.Insert(pos, ctrl);

		// A controller that lands on top starts immediately.
		if (pos == stack.Count - 1)
		{
			_instance.DoStart(ctrl);
		}
		else
		if (!currentTrackFading.IsActive)
		{
			// the new track is disabled, select top active track
			_Pop(stack[stack.Count-1]);
		}
	}

    public static void Pop(MusicController ctrl)
    {
		MusicPlayer mp = Instance;
		if (!mp)
		{
			return;
		}
		mp._Pop(ctrl);
	}

	MusicController StackLastOrDefault()
	{
		if (stack.Count > 0)
		{
			return stack[stack.Count - 1];
		}
		return null;
	}

	public void _Pop(MusicController ctrl)
	{
		// Only removing the top entry restarts music, using the controller now on top. If the
		// stack becomes empty, the current track keeps playing.
		if (StackLastOrDefault() == ctrl)
		{
			stack.Remove(ctrl);
			var curCtrl = StackLastOrDefault();
			if (curCtrl != null)
			{
				DoStart(curCtrl);
			}
		}
		else
		{
			stack.Remove(ctrl);
		}
	}

	void DoStart(MusicController ctrl)
	{
		CurrentController = ctrl.name;

		// The clip list is copied into a new list, so later changes to the controller's own list
		// do not affect the player.
		this.musicClips = new List<AudioClip>(ctrl.musicClips);

		this.fadeOut = ctrl.fadeOut;
		this.fadeIn = ctrl.fadeIn;
		this.longCarFadeOut = ctrl.longCarFadeOut;
		this.carFadeIn = ctrl.carFadeIn;
		this.pitchFade = ctrl.pitchFade;
		this.volume = ctrl.volume;
		this.musicSwitchTime = ctrl.musicSwitchTime;
		this.loopSingle = ctrl.loopSingle;

		AudioSource ctSrc = ctrl.GetComponent<AudioSource>();
		if (ctSrc)
		{
			// The clip is left out of the copy so the player keeps choosing its own tracks.
			ctSrc.CopyTo(this.current, false);
			ctSrc.CopyTo(this.next, false);
		}

		// A next track is scheduled when there is more than one clip, or one clip with loopSingle
		// set.
		hasNext = musicClips.Count > 1 || this.loopSingle;

		// With no clips, the current track fades out over musicSwitchTime.
		if (musicClips.Count == 0)
		{
			currentTrackFading.FadeOut(musicSwitchTime, null);
		}
		else if (!current.isPlaying)
		{
			currentClip = Random.Range(0, musicClips.Count);
			current.clip = musicClips[currentClip];
			current.volume = 0;
			current.Play();
			currentTrackFading.FadeIn(musicSwitchTime, null, true);
		}
		else
		{
			// Setting currentClip to -1 means no random pick can match it, so the forced switch
			// always crossfades into a clip from the new list.
			currentClip = -1;
			CheckNext(true);
		}
	}

    public void FadeIn(bool fadeCarSounds)
    {
        currentTrackFading.FadeIn(this.fadeIn, null, false);
        if (fadeCarSounds)
        {
            carFading.FadeIn(this.carFadeIn, null, false);
            StartCoroutine(FadeCarSounds());
        }
    }

    public void FadeOut(bool fadeCarSounds)
    {
        currentTrackFading.FadeOut(this.fadeOut, null);
        nextTrackFading.FadeOut(this.fadeOut, null);
        if (fadeCarSounds)
        {
            carFading.FadeOut(this.longCarFadeOut, null);
            carFadingActive = true;
        }
    }

    /// <summary>
    /// Returns at once if a car fade is already marked active. Otherwise it steps carFading on each
    /// fixed update until the fade stops changing or the race is gone.
    /// </summary>
    IEnumerator FadeCarSounds()
    {
        if (carFadingActive)
        {
            yield break;
        }
        
        var race = Race.Instance;
        carFadingActive = true;
        while (race && carFading.IsChanging)
        {
            yield return new WaitForFixedUpdate();
            var volume = carFading.Update(Time.fixedDeltaTime, null);
            // update car sounds
            race.UpdateCarSounds(volume);
        }
        carFadingActive = false;
    }

    void Update()
    {
        if (current != null && current.isPlaying)
        {
            CheckNext();

            // Volume is the player volume times the fade level, or silence when music is disabled
            // in settings. Fades advance only while the current source is playing.
            current.volume = Settings.Instance.MusicEnabled ? this.volume * currentTrackFading.Update(Time.unscaledDeltaTime, null) : 0f;
            next.volume = Settings.Instance.MusicEnabled ? this.volume * nextTrackFading.Update(Time.unscaledDeltaTime, null) : 0f;
        }

        if (carFadingActive)
        {
            var race = Race.Instance;
            if (race && carFading.IsChanging)
            {
			    // Here the car fade advances by a fifth of the unscaled frame time.
			    var volume = carFading.Update(Time.unscaledDeltaTime / 5, null);
			    race.UpdateCarSounds(volume);
            }
            else
            {
                carFadingActive = false;
            }
        }
    }

    void CheckNext(bool force = false) 
    {
        // Switches when forced, or when a next track exists, the current fade is active and
        // playback is within musicSwitchTime of the clip's end. For example, a 120 s clip with a 1
        // s switch time switches after 119 s.
        if (force || hasNext && currentTrackFading.IsActive && current.time > this.musicClips[currentClip].length - this.musicSwitchTime)
        {
            //switch to next track
            int newCurrent = Random.Range(0, musicClips.Count);
            // A repeated pick is bumped to the following clip, wrapping at the end. With one clip
            // this yields the same clip again, which is how loopSingle repeats.
            if (newCurrent == currentClip)
            {
                newCurrent = (currentClip + 1) % musicClips.Count;
            }
            next.clip = musicClips[newCurrent];
            next.volume = 0;
            next.Play();
            currentClip = newCurrent;
            currentTrackFading.FadeOut(this.musicSwitchTime, null);
            nextTrackFading.FadeIn(this.musicSwitchTime, null, false);
            //turnover
            this.Swap(ref currentTrackFading, ref nextTrackFading);
            this.Swap(ref current, ref next);
        }
    }
	void LateUpdate()
	{
		if (SplitScreenAudioListener.Instance && SplitScreenAudioListener.Instance.enabled)
		{
			// Split-screen audio is active, so this listener stays off and lastMain is cleared to
			// force a fresh check afterwards.
			listener.enabled = false;
			lastMain = null;
			return;
		}
		var main = Camera.main ? Camera.main : Camera.current;
		// The listener is re-evaluated only when the main camera changes; it is on only if that
		// camera has no enabled AudioListener.
		if (lastMain != main)
		{
			lastMain = main;
			AudioListener al = main ? main.GetComponent<AudioListener>() : null;
			if (al && al.enabled)
			{
				listener.enabled = false;
			}
			else
			{
				listener.enabled = true;
			}
		}
	}
	Camera lastMain;
}
