/*
 * Runs the main race stage. Each frame it polls every car controller until all of them report
 * finished. The stage then advances, or ends in game over if the player crashed. Stage events
 * finish or stop controllers: time running out, boss outcomes, being busted, accidents and
 * finishes. finishActions collects the player cars that crashed or finished, so in split screen
 * the crash or result handling waits until two distinct player cars have done so.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RaceStage : StageBase
{
    protected TrackControl track;
    /// <summary>
    /// A set, so a player car reported twice still counts once toward the split-screen total.
    /// </summary>
    private HashSet<CarDragRace> finishActions = new HashSet<CarDragRace>();

    public bool playerCrashed;
    ScreenController screenController;
    static System.Action<CarController> ath;

    protected override void PreActivate()
    {
        base.PreActivate();
        // If no follower is assigned, the first child with a FollowerBase component becomes the
        // stage follower.
        if (FollowerAccessor == null)
        {
            foreach (Transform child in transform)
            {
                var cf = child.GetComponent<FollowerBase>();
                if (cf)
                {
                    FollowerAccessor = cf;
                    break;
                }
            }
        }
        getPreviousFollower = true;
    }

    protected override void InitStage()
    {
        track = TrackControl.Instance;
        screenController = ScreenController.instance;
        base.InitStage();
        playerCrashed = false;
        finishActions.Clear();
        foreach (CarController ctrl in controllers)
            ctrl.OnRaceStart();
    }

    /// <summary>
    /// A controller counts as finished if it is not race-controlled or has already finished.
    /// Otherwise it checks the finish against the track. On success, every controller of the same
    /// car is finished, those not kept alive are deactivated, and a Finished event is raised.
    /// </summary>
    protected virtual bool IsFinished(CarController ctrl)
    {
        if (!ctrl.RaceCtrl() || ctrl.IsFinished())
            return true;
        bool race;
        if (ctrl.CheckFinished(track, out race))
        {
            controllers.ForEach(delegate(CarController a)
            {
                if (a.SameCar(ctrl))
                {
                    a.Finished(true, 0f);
                    if (!a.KeepAlive())
                        a.SetActive(false);
                }
            });
            ctrl.Finished(true, 0f);
            StagesManager.instance.OnEvent(StageBase.StageEvent.Finished, ctrl.Car);
            return true;
        }
        return false;
    }

    protected override UpdateStageState UpdateStage()
    {
        bool b = true;
        // There is no short-circuit, so IsFinished runs for every controller each frame and
        // performs its finish side effects even after one returns false.
        for (int i = 0, count = controllers.Count; i < count; i++)
            b &= IsFinished(controllers[i]);
        return b ? (playerCrashed ? UpdateStageState.GameOver : UpdateStageState.NextStage) : UpdateStageState.Wait;
    }

    public override void OnEvent(StageEvent eventId, CarDragRace correspondingCar)
    {
        if (eventId == StageEvent.TimeEnded)
        {
            if (correspondingCar.isPlayerCar)
                GameOver();
        }
        else if (eventId == StageEvent.BossDefeated || eventId == StageEvent.BossGone || eventId == StageEvent.Busted)
        {
            controllers.ForEach(delegate(CarController ctrl)
                {
                    if (!ctrl.KeepAlive())
                        ctrl.Finished(true, 0f);
                    else
                        ctrl.RaceFinished();
                }
            );
        }
        else if (eventId == StageEvent.CarAcciedent)
        {
            correspondingCar.crashed = true;
            controllers.ForEach(delegate(CarController ctrl)
            {
                if (ctrl.SameCar(correspondingCar))
                {
                    if (!ctrl.KeepAlive())
                        ctrl.Finished(false, 0f);
                    else
                        ctrl.RaceFinished();
                }
            });
            if (correspondingCar.isPlayerCar)
            {
                correspondingCar.ActivateRoadCollision(-1);
                finishActions.Add(correspondingCar);
                // In split screen, the first player crash is only recorded. The crash sequence
                // starts once two distinct player cars have crashed or finished.
                if (!Settings.SplitScreen || finishActions.Count > 1)
                {
                    StartCoroutine(OnPlayerAcciedent());
                }
            }
        }
        else if (eventId == StageEvent.Finished && correspondingCar.isPlayerCar)
        {
            finishActions.Add(correspondingCar);
            if (!Settings.SplitScreen || finishActions.Count > 1)
            {
                // Results are predicted and shown only when the next stage is not another
                // RaceStage.
                if (!next || !(next is RaceStage))
                {
                    PredictFinish(false);
                    if (screenController && !Settings.SplitScreen)
                    {
                        screenController.PushScreen<ResultScreen>(true, true);
                    }
                }
            }
        }
    }


    protected IEnumerator OnPlayerAcciedent()
    {
        playerCrashed = true;
        // playerCrashed is set before the half-second wait, so UpdateStage already returns
        // GameOver if every controller finishes in the meantime.
        yield return new WaitForSeconds(0.5f);

        PredictFinish(true);
        GameOver();
    }

    public override void PredictFinish(bool playerCrashed)
    {
        controllers.ForEach(a => a.PredictFinish(track, playerCrashed));
    }
}
