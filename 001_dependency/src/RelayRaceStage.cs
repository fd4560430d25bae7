/*
 * Runs a relay race in which each side's cars wait in a queue and only one car per side is active
 * at a time. InitStage splits the race cars into player and opponent queues, unregisters them all,
 * and starts the first car of each side. StopCar retires an active car, and StartNextCar takes the
 * next one, registers it under its driver name and restarts its controllers. The stage ends when
 * Finished sets allFinished, or in game over after a player crash. It registers itself for
 * dependency lookup and unregisters when destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using dependency;

public class RelayRaceStage : RaceStage
{

    private Race race;
    List<CarDragRace> playerCars = new List<CarDragRace>();
    List<CarDragRace> opponentCars = new List<CarDragRace>();
    /// <summary>
    /// Cars currently in play, keyed by driver name; OnEvent ignores events for any car that is not
    /// in this dictionary.
    /// </summary>
    Dictionary<string, CarDragRace> activeCars = new Dictionary<string, CarDragRace>();
    private bool allFinished;
    /// <summary>
    /// Opponent controllers are generated only once, for the first opponent car started.
    /// </summary>
    private bool opponentsControllers;
    public float finishDelay = 2f;

    protected override void InitStage()
    {
        dependency.DependencyInjectionExt.RegisterDependency<RelayRaceStage>(this, string.Empty);
        race = Race.Instance;
        track = TrackControl.Instance;
        playerCars.Clear();
        opponentCars.Clear();
        foreach (CarDragRace c in race.cars)
        {
            if (c.isPlayerCar)
                playerCars.Add(c);
            else
                opponentCars.Add(c);
            CarDragRace.holder.Unregister(c);
            // All cars on one side share a driver name, so controllers matched by carName carry
            // over from one car to the next.
            c.driverName = c.isPlayerCar ? "player" : "opponent1";
        }
        allFinished = false;
        opponentsControllers = false;
        StartNextCar(true);
        StartNextCar(false);
    }

    void OnDestroy()
    {
        DependencyInjectionExt.UnregisterDependency<RelayRaceStage>(this, string.Empty);
    }

    public int NumOfSpareCar(bool isPlayerCar)
    {
        return isPlayerCar ? playerCars.Count : opponentCars.Count;
    }

    /// <summary>
    /// Retires an active car. A copy of its TrackSteering is kept alive in drift mode, taken out of
    /// the controller list, given the old steering's track position and destroyed after ten
    /// seconds. The car's matching controllers are finished or marked race-finished and then
    /// deactivated. The car is braked, its engine is shut down, and it is unregistered and removed
    /// from activeCars.
    /// </summary>
    public void StopCar(CarDragRace car, bool success = false)
    {
        var ts = car.GetController<TrackSteering>();
        var nw = (TrackSteering)Instantiate(ts);
        nw.keepAlive = true;
        nw.SetDriftMode(true);
        nw.SetActive(false);
        car.DelController<SpeedLimiter>();
        foreach (CarController ctrl in controllers)
        {
            if (ctrl.carName == car.driverName)
            {
                if (!ctrl.KeepAlive())
                    ctrl.Finished(success, 0f);
                else
                    ctrl.RaceFinished();
                ctrl.SetActive(false);
            }
        }
        nw.SetActive(true);
        controllers.Remove(nw);
        nw.stats = null;
        nw.positionOnTrack = ts.positionOnTrack;
        Destroy(nw.gameObject, 10);
        car.pelvaLix.brake = 1;
        car.pelvaLix.handbrake = 1;
        car.pelvaLix.ShutdownEngine();
        CarDragRace.holder.Unregister(car);
        activeCars.Remove(car.driverName);
    }

    /// <summary>
    /// Returns null when that side's queue is empty; otherwise it removes and returns the front
    /// car. rpmHack puts the car in first gear at the optimal rpm.
    /// </summary>
    public CarDragRace StartNextCar(bool isPlayerCar, bool rpmHack = false)
    {
        List<CarDragRace> cars = isPlayerCar ? playerCars : opponentCars;
        if (cars.Count == 0)
            return null;
        var c = cars[0];
        cars.RemoveAt(0);

        CarDragRace.holder.Register(c, c.driverName);
        activeCars.Set(c.driverName, c);

        if (!isPlayerCar && !opponentsControllers)
        {
            GenerateControllersForCar(c);
            opponentsControllers = true;
        }

        foreach (CarController ctrl in controllers)
        {
            if (ctrl.carName == c.driverName)
            {
                // Matching controllers are all switched off and on again before any of them gets
                // OnRaceStart.
                ctrl.SetActive(false);
                ctrl.SetActive(true);
            }
        }

        foreach (CarController ctrl in controllers)
            if (ctrl.carName == c.driverName)
                ctrl.OnRaceStart();

        if (isPlayerCar)
        {
            // The player's follower is reset toward the next queued opponent car when one remains,
            // and both it and the screen controller are switched inactive and active again.
            var follower = StageFollower(c);
            follower.gameObject.SetActive(false);
            if (opponentCars.Count > 0)
            {
                var cam = follower as CameraControllerFollower;
                if (cam != null)
                    cam.Reset(opponentCars[0]);
            }
            follower.gameObject.SetActive(true);
            ScreenController.instance.gameObject.SetActive(false);
            ScreenController.instance.gameObject.SetActive(true);

        }

        if (rpmHack)
        {
            c.pelvaLix.gear = 1;
            c.pelvaLix.rpm = c.rpmInterpolator.optimal;
        }
        return c;
    }

    protected override UpdateStageState UpdateStage()
    {
        if (allFinished)
            return UpdateStageState.NextStage;
        if (playerCrashed)
            return UpdateStageState.GameOver;
        return UpdateStageState.Wait;
    }

    public override void OnEvent(StageBase.StageEvent eventId, CarDragRace correspondingCar)
    {
        if (!activeCars.ContainsValue(correspondingCar))
            return;
        // Unlike the base class, a player crash sets playerCrashed at once and starts the crash
        // coroutine without waiting for a second player car.
        if (eventId == StageBase.StageEvent.CarAcciedent)
        {
            if (correspondingCar.isPlayerCar)
                playerCrashed = true;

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
                StartCoroutine(OnPlayerAcciedent());
        }
        else
            base.OnEvent(eventId, correspondingCar);
    }

    public void SetStageFollower(CarDragRace car, FollowerBase follower)
    {
        var oldFollower = StageFollower(car);
        if (follower != oldFollower)
        {
            var rCam = follower as CameraControllerFollower;
            if (rCam)
                rCam.Reset(null);
            SwitchFollower(car, follower, true);
        }
        // Both followers are toggled even when they are the same object, which leaves the given
        // follower active.
        oldFollower.gameObject.SetActive(false);
        follower.gameObject.SetActive(true);
    }

    /// <summary>
    /// Finish is predicted at once in both cases; allFinished is set immediately or after
    /// finishDelay seconds.
    /// </summary>
    public void Finished(bool immediate = false)
    {
        if (immediate)
        {
            PredictFinish(false);
            allFinished = true;
        }
        else
            StartCoroutine(_Finished());
    }

    IEnumerator _Finished()
    {
        PredictFinish(false);
        yield return new WaitForSeconds(finishDelay);
        allFinished = true;
    }
}
