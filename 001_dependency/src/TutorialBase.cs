/*
 * Base for tutorial components. Enabling one starts its virtual Activate coroutine, and disabling
 * it stops every coroutine it runs, so a subclass's tutorial flow restarts from the beginning on
 * each enable. The static helpers are coroutines that poll once per frame until a screen, stage or
 * race condition holds, and each yields one frame before its first check. IsScreen<T> caches, per
 * current screen instance, whether that screen carries a component of type T.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBase : MonoBehaviour
{
    protected void OnEnable()
    {
        StartCoroutine(Activate());
    }

    protected virtual IEnumerator Activate()
    {
        yield break;
    }

    protected void OnDisable()
    {
        StopAllCoroutines();
    }

    protected static bool TipWasShowed(MenuTips.TipType tipType)
    {
        return Career.TipWasShowed(tipType);
    }

    protected static bool TipWasShowed(string tipTypeStr)
    {
        return Career.TipWasShowed(tipTypeStr);
    }

    protected static int TipShowedCount(MenuTips.TipType tipType)
    {
        return TipShowedCount(tipType.ToString());
    }

    /// <summary>
    /// Counts every occurrence, because the same tip name can be stored more than once.
    /// TutorialBurnout adds one entry per success and compares this count to its target.
    /// </summary>
    protected static int TipShowedCount(string tipTypeStr)
    {
        var count = 0;
        
        foreach (var str in Settings.Instance.profile.CareerData.TipsShowed)
        {
            if (str == tipTypeStr)
                count++;
        }
        return count;
    }

    /// <summary>
    /// Polls by screen name. The first yield lets a screen change started this frame take effect
    /// before the check.
    /// </summary>
    public static IEnumerator WaitForScreen(string screenName)
    {
        yield return null;
        while (!IsScreen(screenName))
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForAnotherScreen(string screenName)
    {
        yield return null;
        while (IsScreen(screenName))
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForScreen<T>()
        where T : IScreen
    {
        yield return null;
        while (!IsScreen<T>())
        {
            yield return null;
        }
    }

    public static IEnumerator WaitForScreenOrRace<T>()
        where T : IScreen
    {
        yield return null;
        // Also finishes as soon as a race is running, even if screen T never appears.
        while (!Race.IsRace() && !IsScreen<T>())
        {
            yield return null;
        }
    }

    public static bool IsScreen(string screenName)
    {
        return ScreenController.instance != null && ScreenController.instance.currentScreen == screenName;
    }

    /// <summary>
    /// Maps a screen's instance ID to results per component type, so GetComponent runs once per
    /// screen and type.
    /// </summary>
    private static Dictionary<int, Dictionary<Type, bool>> cache = new Dictionary<int, Dictionary<Type, bool>>();

    public static void ClearScreensCache()
    {
        cache.Clear();
    }

    public static bool IsScreen<T>()
        where T : IScreen
    {
        //ONLY FOR STATIC PREFABS!!! NOTE THAT CACHE!!!
        if (!ScreenController.instance)
        {
            // With no ScreenController, the cached IDs are dropped.
            if (cache.Count > 0)
                cache.Clear();
            return false;
        }

        var screen = ScreenController.instance.current;
        if (!screen)
            return false;

        var id = screen.GetInstanceID();

        if (!cache.ContainsKey(id))
            cache.Add(id, new Dictionary<Type, bool>());

        var type = typeof(T);
        if (!cache[id].ContainsKey(type))
            cache[id].Add(type, screen.GetComponent(type) != null);

        return cache[id][type];
    }

    public static bool IsAnotherScreen<T>()
        where T : IScreen
    {
        return !IsScreen<T>();
    }

    public static IEnumerator WaitForAnotherScreen<T>()
        where T : IScreen
    {
        yield return null;
        while (!IsAnotherScreen<T>())
        {
            yield return null;
        }
    }

    protected static IEnumerator WaitForScreenActive<T>()
        where T : IScreen
    {
        yield return null;
        T screen = null;
        // Finishes only once GetScreen<T> returns a screen whose GameObject is active itself. The
        // lookup is retried each frame, after the yield.
        while (screen == null || !screen.gameObject.activeSelf)
        {
            yield return null;
            if (ScreenController.instance)
                screen = ScreenController.instance.GetScreen<T>();
        }
    }

    protected static IEnumerator WaitForStage<T>()
        where T : StageBase
    {
        yield return null;
        // Keeps waiting during a test race, even when a T stage is present.
        while (StagesManager.instance == null || StagesManager.CurrentStages().Find( st => (st is T) ) == null || Race.IsTestRace())
        {
            yield return null;
        }
    }

    protected static IEnumerator WaitForNotStage<T>()
        where T : StageBase
    {
        yield return null;
        while (StagesManager.instance == null || StagesManager.CurrentStages().Find( st => (st is T) ) != null || Race.IsTestRace())
        {
            yield return null;
        }
    }

    protected static IEnumerator SelectControlOnScreenTVOS(IScreen screen, GameObject control)
    {
        yield return null;
        // Stops the mediator's coroutines, then resets and enables TV input. It then selects the
        // first TvOSNavigation under control, inactive children included; the first yield delays
        // all this by a frame.
        var mediator = screen.GetComponent<TvOSScreenMediator>();
        mediator.StopAllCoroutines();
        var tvInput = screen.GetComponent<TvOSInputController>();
        tvInput.enableInput = true;
        tvInput.ResetController();
        TvOSControl.Instance.SetActive(true);
        tvInput.Select(control.GetComponentInChildren<TvOSNavigation>(true), true);
    }

    protected static IEnumerator SelectControlOnScreenTVOS(IScreen screen, UIButton button)
    {
        yield return SelectControlOnScreenTVOS(screen, button.gameObject);
    }
}
