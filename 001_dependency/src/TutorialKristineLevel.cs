/*
 * Shows the upgrade button tip on the result screen after one of the listed levels, repeating
 * until that tip is stored as shown. Each pass waits for the result screen and checks whether the
 * level just played is listed or any listed level is complete. After a won race it blocks screen
 * input, shows the tip and enables the upgrade button. It then waits for another screen, so each
 * result screen is handled once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialKristineLevel : TutorialBase
{
    public List<LevelData>  levels;

    protected override IEnumerator Activate()
    {
        var levelNames = new List<string>();
        foreach (var level in levels)
            levelNames.Add(level.name);
        while (!(TutorialBase.TipWasShowed(MenuTips.TipType.ResultScreenUpgradeButton)))
        {
            yield return StartCoroutine(WaitForScreen<ResultScreen>());
            // Matches by name against the level currently set in Settings.
            var levelWasPlayed = Settings.Instance.levelData != null && levelNames.Contains(Settings.Instance.levelData.name);
            if (!levelWasPlayed)
            {
                for ( int i = 0; i < levelNames.Count; ++i)
                {
                    if (LevelsSequence.LevelIsComplete(levelNames[i]))
                    {
                        levelWasPlayed = true;
                        break;
                    }
                }
            }
            if ( levelWasPlayed)
            {
                var screen = ScreenController.instance.GetScreen<ResultScreen>();
                // Waits for activation, but stops if the result screen is left first.
                while (IsScreen<ResultScreen>() && !screen.activated)
                    yield return null;
                if ( IsScreen<ResultScreen>())
                {
                    // The upgrade button is enabled only for a won race. A loss leaves it disabled
                    // and shows no tip.
                    screen.enableUpgradeButton = screen.raceResult;
                    if (screen.raceResult )
                    {
                        while (!screen.activated)
                            yield return null;
                        ScreenInputSupport.SetInput(screen, false);
                        // Waits briefly before the tip appears, and input is set off again after
                        // showing it.
                        yield return new WaitForSeconds(0.3f);
                        MenuTips.ShowMenuTip(MenuTips.TipType.ResultScreenUpgradeButton);
                        ScreenInputSupport.SetInput(screen, false);
                        screen.enableUpgradeButton = true;
                        if (Settings.TvVersion)
                        {
                            yield return StartCoroutine(SelectControlOnScreenTVOS(screen, screen.buttonUpgrade.gameObject));
                        }
                    }
                }
            }
            yield return StartCoroutine(WaitForAnotherScreen<ResultScreen>());
        }
    }
}
