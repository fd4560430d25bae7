/*
 * Computes a car's drag rating by running race simulations and posts the result for the user.
 * UpdateRatingAsync serialises requests through IsRatingUpdating and requestId, picks a list of
 * settings from the time type, and hands them to ProcessSwitches, which drives the shared
 * simulator once per setting and keeps the best times in a Result. The rating is then derived from
 * those times, or taken from a forced value, rounded, and posted. CheckCarModel pads the car's
 * data before simulating, and GetUpgradesLikeBestCar separately builds an upgrade list that
 * matches the best same-class car in the profile.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using NetworkModel;
using UnityEngine;

public class CarRating : MonoBehaviour
{
    /// <summary>
    /// Settings tried for a Half race: each pairs a switch state with the int passed to ToExtGear,
    /// giving four simulator runs.
    /// </summary>
    public static Tuple<AiDrag.SwitchState, int>[] halfSwitches =
    {
        Tuple.Create(AiDrag.SwitchState.AtStart, 2), Tuple.Create(AiDrag.SwitchState.After05, 2),
        Tuple.Create(AiDrag.SwitchState.AtStart, 3), Tuple.Create(AiDrag.SwitchState.After05, 3)
    };

    /// <summary>
    /// Settings tried for a Quart race: the first three Half entries, so three runs.
    /// </summary>
    public static Tuple<AiDrag.SwitchState, int>[] quartSwitches =
    {
        Tuple.Create(AiDrag.SwitchState.AtStart, 2), Tuple.Create(AiDrag.SwitchState.After05, 2),
        Tuple.Create(AiDrag.SwitchState.AtStart, 3)
    };

    /// <summary>
    /// Shared between rating requests; created lazily in UpdateRatingAsync and reused, with only
    /// its time limit updated.
    /// </summary>
    private RaceSimulator simulator;
    /// <summary>
    /// Time type used in place of Last when UpdateRatingAsync is called with Last.
    /// </summary>
    public Settings.TimeType UpdateRatingDebug = Settings.TimeType.Last;
    /// <summary>
    /// Incremented by each UpdateRatingAsync call; a request whose id no longer matches stops or
    /// never starts.
    /// </summary>
    private int requestId;
    public bool IsRatingUpdating { get; private set; }

    /// <summary>
    /// Drops the shared simulator so the next rating update builds a new one.
    /// </summary>
    public void ClearStuff()
    {
        simulator = null;
        RaceLite.OpponentsView = null;
    }

    public void UpdateRating(Car carModel, Settings.TimeType ttype, float forcedRaiting, float processingTime = 0.02f)
    {
        var paa = processingTime;
        // Runs the update as a coroutine on this component, so it stops if the component's object
        // is destroyed.
        StartCoroutine(UpdateRatingAsync(carModel, ttype, forcedRaiting, true, paa));
    }

    public IEnumerator PelvaLixProfileRun(Car carModel)
    {
        // Waits for any rating update to finish. This run keeps its own simulator, so a rating
        // update started meanwhile does not drive it.
        while (IsRatingUpdating)
        {
            yield return null;
        }

        // Finds the longest distance from index 3 upward; stays 0 if the Lengths array has four or
        // fewer entries or none is positive.
        var maxDistance = 0;
        var dist = 0f;
        for (var i = 3; i < Opponents.Distance.Lengths.Length; i++)
        {
            if (dist < Opponents.Distance.Lengths[i])
            {
                dist = Opponents.Distance.Lengths[i];
                maxDistance = i;
            }
        }

        var simulator = new RaceSimulator(-1, false, -1, 1, 0.02f);
        simulator.Start(maxDistance, carModel.Model, new UpgradeData2.UpgradeList(carModel.Upgrades),
            new BoosterData.BoostersContainer(), true);
        while (!simulator.Finished)
        {
            yield return null;
        }

        // to avoid crash while creating chart
        yield return new WaitForEndOfFrame();
        simulator.Release();
    }

    internal class Result
    {
        public float minTime;
        public float minTimeQ;
        public bool aborted;
    }

    private IEnumerator ProcessSwitches(Car carModel, Tuple<AiDrag.SwitchState, int>[] switches, int distance,
        Result result, BoosterData.BoostersContainer boosters, int currRequest)
    {
        // Starts at float.MaxValue so the first successful run sets both minimums.
        result.minTimeQ = float.MaxValue;
        result.minTime = float.MaxValue;
        foreach (var info in switches)
        {
            // A newer request has started, so the remaining settings are skipped and the caller
            // discards the result.
            if (currRequest != requestId)
            {
                result.aborted = true;
                yield break;
            }
            simulator.SetNitroGear(AiDrag.ToExtGear(info._2, info._1));
            simulator.Start(distance, carModel.Model, new UpgradeData2.UpgradeList(carModel.Upgrades),
                new BoosterData.BoostersContainer(boosters), false);
            while (!simulator.Finished)
            {
                yield return null;
            }

            // to avoid crash while creating chart
            yield return new WaitForEndOfFrame();

            // Failed runs are logged and left out of both minimums; if every run fails, minTime
            // stays float.MaxValue.
            if (!simulator.Stats[distance].raceFail)
            {
                result.minTime = Mathf.Min(result.minTime, simulator.Stats[distance].Time);
                // Stats index 2 is read for the Q time whatever distance was raced.
                result.minTimeQ = Mathf.Min(result.minTimeQ, simulator.Stats[2].Time);
            }
            else
            {
                Debug.Log("Race fail while calc best race");
            }
            // switch doesnt affect on result cause no nitro or quickshifter
            if ((!carModel.Upgrades.NitroSystem) && (!carModel.Upgrades.RaceMod))
            {
                break;
            }
        }
    }

    private void Log(string message)
    {
    }

    public IEnumerator UpdateRatingAsync(Car carModel, Settings.TimeType ttype, float forcedRaiting,
        bool showPopup = true, float processingTime = 0.02f)
    {
        if (carModel == null)
        {
            Debug.Log("Can't set rating for null car");
            yield break;
        }
        
        // Each call takes a new request id. A later call makes ProcessSwitches stop at its next
        // setting; the request that set IsRatingUpdating clears it in the finally block.
        var rid = ++requestId;
        // Waits at most about 0.9 seconds of unscaled time for the running request to finish, then
        // gives up without touching the rating.
        var waitLimit = 0.9f;
        while (IsRatingUpdating)
        {
            if (waitLimit > 0)
            {
                waitLimit -= Time.unscaledDeltaTime;
            }
            else
            {
                Log("Force redrawing ctu");
                yield break;
            }
            yield return null;
        }

        // A newer call arrived while this one was waiting, so it yields to that one.
        if (rid != requestId)
        {
            Log("Earywhile task"+rid);
            yield break;
        }

        IsRatingUpdating = true;
        

        try
        {
            Log(string.Format("start{0}_{1}_{2}", processingTime, forcedRaiting, carModel.Rating));
            var sw = new Stopwatch("CarRating.UpdateRatingAsync");
            sw.Start();
            // Simulates unless a forced rating above the current one is given. Trace: forced 0.7
            // with rating 0.5 takes the forced value; forced 0.3, or forced -1 with rating 0.5,
            // simulates.
            if ((forcedRaiting < 0) && (double.IsNaN(carModel.Rating) || ((carModel.Rating == 0))) ||
                (forcedRaiting <= carModel.Rating))
            {
                // check if all needed info is here
                CheckCarModel(carModel);
                var result = new Result();
                var part = 0;
                if (ttype == Settings.TimeType.Last)
                {
                    // Last is mapped to the debug setting before the Half, Quart and
                    // single-setting branches below.
                    ttype = UpdateRatingDebug;
                }
                Tuple<AiDrag.SwitchState, int>[] switches;
                if ((ttype == Settings.TimeType.Half) || (ttype == Settings.TimeType.Quart))
                {
                    switches = ttype == Settings.TimeType.Half ? halfSwitches : quartSwitches;
                    part = ttype == Settings.TimeType.Half ? 3 : 4;
                }
                else
                {
                    // Single setting: Full raises the int to 5, Q1 and Q2 change the switch state,
                    // any other type keeps AtStart with 2.
                    var info = new Tuple<AiDrag.SwitchState, int>(AiDrag.SwitchState.AtStart, 2);
                    switch (ttype)
                    {
                        case Settings.TimeType.Full:
                            info._2 = 5;
                            break;
                        case Settings.TimeType.Q1:
                            info._1 = AiDrag.SwitchState.Before02;
                            break;
                        case Settings.TimeType.Q2:
                            info._1 = AiDrag.SwitchState.After05;
                            break;
                    }
                    switches = new[] {info};
                }
                // Q1 and Q2 race distances 1 and 2; every other type passes -1 to Start and uses
                // it as the Stats index as is.
                var distance = -1;
                if (ttype == Settings.TimeType.Q1)
                {
                    distance = 1;
                }
                else if (ttype == Settings.TimeType.Q2)
                {
                    distance = 2;
                }

                // Nitro and gear boosters are removed from a new container built from the car's
                // boosters, so the simulated runs exclude them.
                var boosters = new BoosterData.BoostersContainer(carModel.Boosters);
                boosters.boosters.RemoveAll(x => BoosterData.GetBoosterConfig(x.reid).type == BoosterData.Type.nitro);
                boosters.boosters.RemoveAll(x => BoosterData.GetBoosterConfig(x.reid).type == BoosterData.Type.gears);
                if ((Opponents.Instance.CarsData != null) && (Opponents.Instance.CarsData.Count > 0))
                {
                    sw.Step("CheckCarModel");
                    // A small heap gets a fixed 0.05 time limit instead of the requested one.
                    var ptime = UnitySystemInfo.IsLargeHeap ? processingTime : 0.05f;
                    // Holds the start time here; after the runs it is replaced by the elapsed
                    // seconds.
                    RedesignPartSelection.CalcPercentage = Time.realtimeSinceStartup;
                    if (simulator == null)
                    {
                        simulator = new RaceSimulator(-1, false, 0, ptime);
                    }
                    else
                    {
                        simulator.timeLimit = ptime;
                    }

                    yield return StartCoroutine(
                        ProcessSwitches(carModel, switches, distance, result, boosters, rid));
                    // A newer request stopped the runs early, so the partial result is not posted.
                    if (result.aborted)
                    {
                        simulator.Release();
                        yield break;
                    }
                    if (part == 0)
                    {
                        // Trace: a best time of 10 gives 0.0001/10 = 0.00001. RatingQ uses the
                        // Stats index 2 time.
                        carModel.Rating = 0.0001f/result.minTime;
                        carModel.RatingQ = 0.0001f/result.minTimeQ; // just because quartal race can be faster
                    }
                    else
                    {
                      // Trace for Half (part 3): a best time of 13 gives 3/(4*13-4) = 3/48 =
                      // 0.0625; Quart uses 4 in the numerator.
                      carModel.Rating = part/(4*result.minTime - 4);
                    }

                    sw.Step("CalcMinTime");
                    RedesignPartSelection.CalcPercentage = Time.realtimeSinceStartup - RedesignPartSelection.CalcPercentage;
                    if (simulator != null)
                    {
                        simulator.Release();
                    }
                }
                else
                {
                    Debug.Log("Can't calc time. Fail with cars data");
                    yield break;
                }

                sw.Stop();
            }
            else
            {
                carModel.RatingQ = forcedRaiting;
                carModel.Rating = forcedRaiting;
            }

            // to fix values like 0.20000000000000762, 0.40000000000000147
            carModel.Rating = float.Parse(carModel.Rating.ToString("0.#####"));
            // Keeps at most five decimals, so 0.0000123 becomes 0.00001.
            carModel.RatingQ = float.Parse(carModel.RatingQ.ToString("0.#####"));
            CurrentUserHandler.PostRating(carModel);
        }
        finally
        {
            // Only the request that set the flag gets here (a newer one is still waiting above),
            // so it always clears it and the waiting request can run.
            IsRatingUpdating = false;
            Log(rid == requestId ? "FINALLY" : "FINALLY INTERUPTED");
        }
    }

    private void Update()
    {
    }

    public static void CheckCarModel(Car car)
    {
        // Pads DragTimes to one entry per distance; if the list is already that long or longer,
        // the negative or zero difference adds nothing.
        var distCount = Opponents.Distance.Lengths.Length;
        var difference = distCount - car.DragTimes.Count;
        for (var i = 0; i < difference; ++i)
        {
            car.DragTimes.Add(CreateDragTime());
        }

        // Turns the nitro flag on when any nitro upgrade has a non-zero grade; it never turns a
        // flag off.
        if (car.Upgrades.NitroSystem == false && car.Upgrades.Nitro.FindIndex(upg => upg.Grade != 0) >= 0)
        {
            car.Upgrades.NitroSystem = true;
        }

        // Same rule for the turbo flag, based on induction upgrades.
        if (car.Upgrades.TurboCharged == false && car.Upgrades.Induction.FindIndex(upg => upg.Grade != 0) >= 0)
        {
            car.Upgrades.TurboCharged = true;
        }
    }

    public static DragTime CreateDragTime()
    {
        // A new drag time starts with four zero values.
        var gearsCount = new List<double>();
        gearsCount.Add(0);
        gearsCount.Add(0);
        gearsCount.Add(0);
        gearsCount.Add(0);
        return new DragTime(gearsCount);
    }

    #region BestCarLike

    public class UpgradesLikeBestCarAnswer
    {
        public double raiting;
        public UpgradeData2.UpgradeList list;
    }

    public static UpgradesLikeBestCarAnswer GetUpgradesLikeBestCar(string carName, bool raceMod)
    {
        var idb = InfoCarData.instance;
        var bestClassInfo = idb.CarInfoByName(carName);
        // car of same class at least
        double otherBestRaiting = 0;
        // Highest rating among the other profile cars of the same class; the named car itself is
        // skipped.
        foreach (var item in Settings.Instance.profile.Cars)
        {
            if ((item.Model != carName) && (idb.CarInfoByName(item.Model).carClass == bestClassInfo.carClass))
            {
                if (item.Rating > otherBestRaiting)
                {
                    otherBestRaiting = item.Rating;
                }
            }
        }

        // Returns null when no other same-class car has a positive rating.
        if (otherBestRaiting <= 0)
        {
            return null;
        }

        var ops = raceMod ? Opponents.RaceInstance : Opponents.Instance;
        var crd = ops.CarsRaitingData.Find(a => a.name == carName);
        if ((crd == null) || (crd.raitingByUpgrade.Count == 0))
        {
            Debug.LogError("Can't find CarsRaitingData for " + carName);
            return null;
        }

        Opponents.CarRaitingData.RaitingData resData = null;
        Opponents.CarRaitingData.RaitingData nd;
        // Takes the first entry that reaches the target rating, or whose next entry has grade 5 or
        // more, or the last entry. Trace: ratings 0.1, 0.2, 0.3 with target 0.25 pick the third.
        for (var i = 0; i < crd.raitingByUpgrade.Count; ++i)
        {
            nd = crd.raitingByUpgrade[i];
            if ((i == (crd.raitingByUpgrade.Count - 1)) || (nd.raiting >= otherBestRaiting) ||
                (crd.raitingByUpgrade[i + 1].upgradeGrade >= 5))
            {
                resData = nd;
                break;
            }

        }
        if (resData == null)
        {
            Debug.LogError("Can't find raitingByUpgrade for " + carName);
            return null;
        }
        var upgList = new UpgradeData2.UpgradeList(false);
        upgList.raceMod = raceMod;
        upgList.turboCharged = resData.forcedTurbo;
        upgList.nitroSystem = resData.forcedNitro;
        var maxUpgCount = raceMod ? UpgradeData2.UpgradeList.maxRaceUpgrades : UpgradeData2.UpgradeList.maxDefaultUpgrades;
        var mainGrade = (UpgradeData2.UpgradeGrade)resData.upgradeGrade;
        // Grade one below the main grade, clamped at 0.
        var secondGrade = (UpgradeData2.UpgradeGrade)Mathf.Max(0, resData.upgradeGrade - 1);
        // Walks every category from Engine up to, but not including, Last, so this depends on the
        // enum order.
        for (var upgCat = UpgradeData2.UpgradeCategory.Engine; upgCat < UpgradeData2.UpgradeCategory.Last;
            ++upgCat)
        {
            for (var i = 0; i < maxUpgCount; ++i)
            {
                // Slots below upgradeNum get the main grade, the rest the lower one. Trace: grade
                // 3, upgradeNum 2 and four slots give 3, 3, 2, 2.
                var grade = i >= resData.upgradeNum ? secondGrade : mainGrade;
                upgList.SetUpgrade(upgCat, grade, i);
            }
        }
        var answer = new UpgradesLikeBestCarAnswer();
        answer.raiting = resData.raiting;
        answer.list = upgList;
        return answer;
    }

    #endregion
}
