/*
 * Gives a burnout tip before drag races outside tournaments until the player has succeeded
 * adviceNum times. Each pass waits for the Welcome stage and for loading to end, shows the tip and
 * enables HUD input. At the race stage it removes the tip and checks the player car's wheelTerm
 * against minTerm. A success appends a tip entry, saves the profile and raises the counter; other
 * races wait a second before the next pass.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialBurnout : TutorialBase
{
    public float minTerm = 0.5f;
    public int adviceNum = 2;

    static string wheelBurned = "WheelBurned";

    protected override IEnumerator Activate()
    {
        // The count is read once from the saved profile. With adviceNum 2 and one stored entry,
        // one more success ends the loop.
        int wheelsWereBurned = TutorialBase.TipShowedCount(wheelBurned);
        var waitOneSecond = new WaitForSeconds(1.0f);
        while ( wheelsWereBurned < adviceNum)
        {
            yield return StartCoroutine(WaitForStage<Welcome>());
            while (LoadingScreen.loadingInProgress)
                yield return null;
            if (Settings.Instance.levelData && Settings.Instance.levelData.raceType == LevelData.RaceType.Drag && Tournament.current == null)
            {
                var tipMenu = MenuTips.ShowMenuTip(MenuTips.TipType.WheelHeating);
                var hud = ScreenController.instance.GetScreen<HudParts>();
                hud.GetComponent<ScreenController.ScreenInput>().inputAccept = true;
                GameEvents.Push(GameEvents.Event.TutorialBurnoutHint);

                yield return StartCoroutine(WaitForStage<RaceStage>());
                if (tipMenu)
                    ScreenController.instance.RemoveScreenFromStack(tipMenu.name);
                var playerCar = CarDragRace.holder.Resolve("player");
                if (playerCar)
                {
                    FakeCarPhysic fakeCarPhys = playerCar.GetComponent<FakeCarPhysic>();
                    // Counts only if wheelTerm has reached minTerm by the time the race stage
                    // begins, for example 0.6 against the default 0.5.
                    if (fakeCarPhys && fakeCarPhys.wheelTerm >= minTerm)
                    {
                        Settings.Instance.profile.CareerData.TipsShowed.Add(wheelBurned);
                        Settings.Instance.SaveProfile();
                        wheelsWereBurned++;
                        GameEvents.Push(GameEvents.Event.TutorialBurnoutSuccess);
                    }
                }
            }
            else
                yield return waitOneSecond;
        }
    }
}
