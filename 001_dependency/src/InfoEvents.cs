/*
 * Measures each level's load time, initialization time and average frame rate, and reports them
 * through GameEvents, along with a one-time hardware summary. The first instance becomes the
 * static singleton, and the static hooks do nothing when there is none. The expected order per
 * level is LevelLoadStart, optionally LevelLoadEnd, then LevelStarted and OnRaceComplete. A
 * level's stats are pushed when the next LevelLoadStart arrives, and only if that level reached
 * the play state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class InfoEvents : MonoBehaviour
{
    enum State
    {
        Loading,
        LevelInit,
        LevelPlay,
        Last,
    }

    struct LevelInfo
    {
        internal float loadTime;
        internal float initTime;
        internal float playTime;
        internal int framesNum;
        internal string levelName;
    }

    int loadsNum;
    /// <summary>
    /// Last serves as the idle state, meaning no measurement is in progress.
    /// </summary>
    State state = State.Last;
    LevelInfo linfo = new LevelInfo();
    float startTimestamp;
    int startFrame;

    static InfoEvents _instance;

	// Use this for initialization
	IEnumerator Start ()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        // Polls once per frame until FlurryBridge.Instance exists; only then is the hardware event
        // pushed.
        while (FlurryBridge.Instance == null)
        {
            yield return null;
        }

        string[] HardwareInfo =
                {
                    "Device", SystemInfo.graphicsDeviceName,
                    "SystemMemorySize", SystemInfo.systemMemorySize.ToString(),
                    "GraphicsMemorySize", SystemInfo.graphicsMemorySize.ToString()
                };
        GameEvents.Push(GameEvents.Event.HardwareInfo, true, HardwareInfo);
	}

    void OnDestroy()
    {
        if (_instance == this)
        {
            _instance = null;
        }
    }

    public static void LevelLoadStart(string levelName)
    {
        if (!_instance) return;

        // Pushes the previous level's stats before the fields below are overwritten for the new
        // level.
        _instance.PushStats();

        _instance.loadsNum++;
        _instance.state = State.Loading;
        _instance.linfo.levelName = levelName;
        _instance.startTimestamp = Time.unscaledTime;
    }

    public static void LevelLoadEnd()
    {
        if (!_instance) return;

        if (_instance.state == State.Loading)
        {
            _instance.linfo.loadTime = Time.unscaledTime - _instance.startTimestamp;
            _instance.state = State.Last;
        }
    }

    public static void LevelStarted()
    {
        if (!_instance) return;

        // If LevelLoadEnd already ran, state is no longer Loading and the load time it recorded is
        // kept.
        if (_instance.state == State.Loading)
        {
            _instance.linfo.loadTime = Time.unscaledTime - _instance.startTimestamp;
        }

        _instance.StartCoroutine(_instance.LevelStartedCoroutine());
    }

    public static void OnRaceComplete()
    {
        if (!_instance) return;

        _instance.SetPlayTime();
    }

    IEnumerator LevelStartedCoroutine()
    {
        startTimestamp = Time.unscaledTime;
        this.state = State.LevelInit;
        // The first five frames after start count as initialization; play timing and the frame
        // count begin only after them.
        for (int i = 0; i < 5; ++i)
        {
            yield return null;
        }
        linfo.initTime = Time.unscaledTime - startTimestamp;

        state = State.LevelPlay;
        linfo.playTime = 0f;
        linfo.framesNum = 0;
        this.startFrame = Time.frameCount;
        this.startTimestamp = Time.unscaledTime;
    }

    void SetPlayTime()
    {
        // A zero framesNum means play time is not yet recorded. The first call, from race
        // completion or a stats push, fixes the value, and later calls leave it unchanged.
        if (linfo.framesNum == 0)
        {
            linfo.playTime = Time.unscaledTime - this.startTimestamp;
            linfo.framesNum = Time.frameCount - this.startFrame;
        }
    }

    void PushStats()
    {
        if (state == State.LevelPlay)
        {
            SetPlayTime();
            try
            {
                // Average FPS is frames divided by play time, so 1800 frames in 60 s gives 30.
                string[] levelStats =
                {
					"Device", SystemInfo.graphicsDeviceName,
					"Level", linfo.levelName,
					"LoadTime", linfo.loadTime.ToString(),
					"InitTime", linfo.initTime.ToString(),
					"AverageFps", ((float)linfo.framesNum / linfo.playTime).ToString(),
					"LoadsNum", loadsNum.ToString()
                };

                GameEvents.Push(GameEvents.Event.LevelStats, levelStats);
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
