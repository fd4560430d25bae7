/*
 * Counts elapsed time and, once it passes the timeout, raises TimeEnded for the "player" car and
 * disables itself. Enabling one instance disables the previously current one. With
 * isMainTimeLimit, an existing shared main limit gets this timeout added and is adopted, unless
 * resetMainTimeLimit makes this data the new shared limit.
 */
using UnityEngine;
using System;

public class TimeLimit : MonoBehaviour
{
    [Serializable]
    public class TimeLimitData
    {
        [HideInInspector]
        public float elapsed;
        public float timeout = 60f;

        /// <summary>
        /// Remaining seconds; negative once elapsed exceeds timeout.
        /// </summary>
        public float current { get { return timeout - elapsed; } }
    }

    public TimeLimitData data = new TimeLimitData();
    public bool isMainTimeLimit = false;
    public bool resetMainTimeLimit = false;

    public static TimeLimitData mainTimeLimit;

    public static TimeLimit instance;

    public static void Clear()
    {
        if (mainTimeLimit != null)
        {
            mainTimeLimit.timeout = 0;
            mainTimeLimit.elapsed = 0f;
        }
    }

    void OnEnable()
    {
        if (instance && instance != this) instance.enabled = false;
        instance = this;

        if (isMainTimeLimit)
        {
            if (mainTimeLimit != null && mainTimeLimit != data && !resetMainTimeLimit)
            {
                mainTimeLimit.timeout += data.timeout;
                data = mainTimeLimit;
            }
            else
                mainTimeLimit = data;
        }
    }

    void Update()
    {
        if (!enabled) return;

        data.elapsed += Time.deltaTime;

        if (data.current < 0) OnAlarm();
    }

    void OnAlarm()
    {
        var playerCar = CarDragRace.holder.Resolve("player");
        StagesManager.instance.OnEvent(StageBase.StageEvent.TimeEnded, playerCar);
        enabled = false;
    }

    void OnDisable()
    {
        if (isMainTimeLimit) mainTimeLimit = data;

        if (instance == this) instance = null;
    }

    void OnDestroy()
    {
        if (instance == this) instance = null;
    }

    public float GetTime() { return data.current; }
}
