/*
 * Runs once when the race ends, with saving switched off during init. A test race re-enables
 * saving and stops there. Otherwise it saves stats and checks the win conditions, which update
 * tournament defeats or championship wins, and it updates fame. Then it either loads the garage,
 * on a win in a level with a next submenu, or shows the result screen, which comes later in split
 * screen. With a fixed camera, a new point of interest takes over and keeps following the old
 * point's position.
 */
using System.Collections;
using UnityEngine;

public class RaceOver : StageBase
{
    void Execute(LevelData levelData)
    {
        ActionButton.LoadScene(levelData.sceneName, null, null);
    }

    protected override void InitStage()
    {
        // Saving is switched off before base init, and only the test-race path turns it back on in
        // this method.
        Settings.Instance.DisableSaving();
        base.InitStage();

        StagesManager.instance.OnEvent(StageEvent.RaceOver, null);

        if (Race.IsTestRace())
        {
            Settings.EnableSaving();
            return;
        }

        HapticIntegration.StopRaceEffects(true, true);
        InfoEvents.OnRaceComplete();

        RaceStats stats = RaceStats.Instance;
        if (!Race.IgnoreStats())
        {
            stats.SaveStatsToProfile();
        }
        WinConditionalController wcc = dependency.DependencyInjectionExt.ResolveType<WinConditionalController>(this, string.Empty, false);
        bool hasWin = wcc.CheckWinConditionals();
        if (Tournament.current)
        {
            // In a tournament, a loss adds to defeatCount and a win notifies the championship.
            if (!hasWin)
                Tournament.current.defeatCount++;
            else
            {
                Championship.Instance.OnRaceWin();
            }
        }

        MusicPlayer.Instance.FadeOut(true);

        if (!Settings.SplitScreen)
        {
            Fame.instance.UpdateFame(stats.GetDriversStats(), Settings.Instance.levelData);
        }

        // Only a win here returns early: it pushes the submenu into shared data and loads Garage,
        // so Race.OnRaceFinish and the result screens never run.
        if (Settings.Instance.levelData != null && Settings.Instance.levelData.nextSubmenu)
        {
            if (hasWin)
            {
                Settings.Instance.SharedData.Push("submenu", Settings.Instance.levelData.nextSubmenu);
                ActionButton.LoadScene("Garage", Settings.Instance.levelData, Settings.Instance.levelData.comicsOnWin);
                return;
            }
        }
        var screenController = ScreenController.instance;
        Race.Instance.OnRaceFinish();
        if (Settings.SplitScreen)
        {
            StartCoroutine(ShowSplitScreen());
        }
        else
        if (screenController && !screenController.ScreenInStack<ResultScreen>())
        {
            screenController.PushScreen<ResultScreen>(true, true);
        }

        if (!Settings.SplitScreen && StageFollower(0) != null)
        {
            var fod = StageFollower(0) as FixedCamera;
            if (fod)
            {
                // A new transform becomes the camera's point of interest and starts at the
                // previous point's pose. FinalPoiUpdate then copies only the position each frame,
                // so the rotation stays fixed.
                Transform finalPoi = new GameObject("finalPoi").transform;
                Transform cp = fod.SwitchPoi(finalPoi);
                finalPoi.position = cp.position;
                finalPoi.rotation = cp.rotation;

                StartCoroutine(FinalPoiUpdate(finalPoi, cp));
            }
        }

    }

    IEnumerator ShowSplitScreen()
    {
        // The local multiplayer results appear two seconds later, and only if that screen is not
        // already on the stack.
        yield return new WaitForSeconds(2f);
        ScreenController screenController = ScreenController.instance;
        if (screenController && !screenController.ScreenInStack<LocalMultiplayerResultScreen>())
        {
            screenController.PushScreen<LocalMultiplayerResultScreen>(true, true);
        }
    }

    IEnumerator FinalPoiUpdate(Transform finalPoi, Transform camPoi)
    {
        while (true)
        {
            finalPoi.position = camPoi.position;
            yield return null;
        }
    }
}
