/*
 * Points the player to one game mode's pin on the map screen until a tip or level condition is
 * met. Each pass waits for the map screen and finds the pin for gameMode. If the pin is available
 * and usable with the current car, it blocks screen input, selects the pin, shows the tip and
 * unblocks only the race button.
 */
using System.Collections;
using UnityEngine;

public class TutorialGameMode : TutorialBase
{
    public enum LevelCheck { None, Played, Complete };
    public MenuTips.TipType     tipType;
    public MapPin.GameMode      gameMode;
    public LevelData            level;
    public LevelCheck           check;
    public GameEvents.Event     tutorialEvent;

    private bool NeedShowTip()
    {
        // Played and Complete test the level's progress. None, or no level, falls back to whether
        // the tip was shown.
        if (level != null) switch (check)
        {
            case LevelCheck.Played:
                return !LevelsSequence.LevelIsPlayed(level.name);
            case LevelCheck.Complete:
                return !LevelsSequence.LevelIsComplete(level.name);
        }
        return !TutorialBase.TipWasShowed(tipType);
    }

    public bool IsAvailableCar(MapPin pin)
    {
        // Online ladder pins need only a network connection. Other pins need their last available
        // level to have no car class or the current car's class, and a pin with no levels passes.
        if (pin.gameMode == MapPin.GameMode.OnlineLadder)
            return Application.internetReachability != NetworkReachability.NotReachable;
        var pinLevel = pin.levels != null ? pin.levels.LastAvailableLevel() : null;
        return pinLevel == null || pinLevel.carClass == InfoCarData.CarClass.NothingCarClass || pinLevel.carClass == InfoCarData.CurrentCarClass();
    }

    protected override IEnumerator Activate()
    {
        while (NeedShowTip())
        {
            yield return StartCoroutine(WaitForScreen<MapScreen>());
            // Checked again because the condition may have changed during the wait.
            if (NeedShowTip())
            {
                MapScreen screen = ScreenController.instance.GetScreen<MapScreen>();
                MapLevelSelector map = screen.mapSelector.currentMap;
                MapPin pin = map.GetPinByMode(gameMode);
                if (pin && pin.isAvailable && IsAvailableCar(pin))
                {
                    yield return null;
                    ScreenInputSupport.SetInput(screen, false);
                    screen.ignoreBlockInput = InputWrapper.isJoystickConnected;
                    yield return null;
                    GameEvents.Push(tutorialEvent);
                    map.SelectPinByMode(gameMode);
                    MenuTips.ShowMenuTip(tipType);
                    yield return null;
                    ScreenInputSupport.SetInput(screen.raceButton, true);
                    if (Settings.TvVersion)
                    {
                        yield return SelectControlOnScreenTVOS(screen, screen.raceButton);
                    }
                }
            }
            // Yields so the loop cannot spin within one frame.
            yield return null;
        }
    }
}
