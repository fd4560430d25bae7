/*
 * Records game and tutorial events in per-event counters in the saved profile and forwards
 * accepted events to JAnalytics and Flurry. Every Push overload runs Process first, which records
 * the latest tutorial step and uses the counter to decide whether the event may fire; only
 * accepted events are sent. PushSequence and CanPushUniq scan an inclusive range of enum values
 * for the first one not yet counted. Separately, AddCheck flags booster types and starts a
 * coroutine on the scene instance that polls for expiry every two seconds and repaints whichever
 * underground screen is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class GameEvents : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first GameEvents whose Start runs, so it is null until such a component has
    /// started.
    /// </summary>
    public static GameEvents Instance
    {
        get {
            return _instance;
        }
    }

    /// <summary>
    /// Each row pairs a race mode's finish event (column 0) with its win event (column 1). The
    /// underground row uses Race1WinUnderground as its win entry.
    /// </summary>
    public static Event[,] modeEvents =
    {
        { Event.RaceFinishStory, Event.RaceWinStory},
        { Event.RaceFinishDivision, Event.RaceWinDivision},
        { Event.RaceFinishStreet, Event.RaceWinStreet},
        { Event.RaceFinishProStreet, Event.RaceWinProStreet},
        { Event.RaceFinishUnderground, Event.Race1WinUnderground },
        { Event.RaceFinishDailyRace, Event.RaceWinDailyRace},
        { Event.RaceFinishBoss, Event.RaceWinBoss },
        { Event.RaceFinishOnlineLadder, Event.RaceWinOnlineLadder},
        
    };
    /// <summary>
    /// Expiry events for five booster kinds, the same count as the toCheck flags.
    /// </summary>
    public static Event[] BoosterExpireEvent =
    {
        Event.ExpireBoosterNitromethane,
        Event.ExpireBoosterSuperNitro,
        Event.ExpireBoosterInsurance,
        Event.ExpireBoosterProtection,
        Event.ExpireBoosterVP
    };
    /// <summary>
    /// One pending-check flag per booster type index. AddCheck sets a flag and the coroutine clears
    /// it once the booster expires. With five slots, any BoosterData.Type cast used here must be
    /// below 5.
    /// </summary>
    private static bool[] toCheck = new bool[5];
    private static GameEvents _instance = null;

    // Use this for initialization
    void Start()
    {
        // Only the first component to start becomes the instance, and only that call resets
        // workerUid.
        if (!_instance)
        {
            _instance = this;
            workerUid = 0;
        }
    }

    public static void AddCheck(BoosterData.Type type)
    {
        // The flag is set even without an instance. It is then picked up by the next coroutine
        // that does start.
        toCheck[(int)type] = true;
        if(_instance)
            _instance.StartCoroutine(DelayedEvents());
    }

    /// <summary>
    /// Generation counter for the polling coroutine. Each DelayedEvents start increments it, and an
    /// older coroutine leaves its loop once it sees a newer value. Example: two AddCheck calls
    /// start workers 1 and 2; after its two-second wait, worker 1 compares 1 with 2 and exits.
    /// </summary>
    static int workerUid;
    static IEnumerator DelayedEvents()
    {
        int currentWorker = ++workerUid;
        // The loop keeps waking every two seconds even after all flags are cleared; it ends only
        // when a newer worker takes over.
        while (currentWorker == workerUid)
        {
            for (BoosterData.Type i = BoosterData.Type.Nitromethane; i < BoosterData.Type.Kinds; ++i)
            {
                if (toCheck[(int)i] == false)
                    continue;

                // Only flagged types are queried. On expiry the flag is cleared, so the type is
                // not checked again until AddCheck sets it.
                if (Tournament._boosters.CheckForExpire(i))
                {
                    toCheck[(int)i] = false;

                    // At most one screen is repainted: the underground screen if it is active,
                    // otherwise the versus screen. If neither is active, the flag is still
                    // cleared.
                    if (ScreenController.instance)
                    {
                        if (ScreenController.instance.ScreenIsActive<UndergroundScreen>())
                        {
                            ScreenController.instance.GetScreen<UndergroundScreen>(true).RepaintBoosters();
                        }
                        else if (ScreenController.instance.ScreenIsActive<UndergroundVsScreen>())
                        {
                            ScreenController.instance.GetScreen<UndergroundVsScreen>(true).RepaintBoosters();
                        }
                    }
                }
            }

            yield return new WaitForSeconds(2f);
        }
    }

    /// <summary>
    /// Check event has raised
    /// </summary>
    /// <param name="evt"></param>
    /// <returns></returns>
    public static bool EventState(Event evt)
    {
        // True once the event's saved counter is above zero, meaning Process or PushSequence has
        // counted it at least once.
        return Settings.Instance.profile.ProgressEvents.Tutorial[(int)evt] > 0;
    }

    /// <summary>
    /// Used internally to process new events
    /// </summary>
    /// <param name="evt"></param>
    private static bool Process(Event evt, bool forceCheckUnique)
    {
        // Tutorial events below TutorLast are recorded as the latest step even when the check
        // below rejects them as repeats.
        if (evt < Event.TutorLast)
        {
            Settings.Instance.profile.ProgressEvents.LastTutorEvent = (int)evt;
        }

        // Because && binds tighter than ||, the rule reads: never accept Last; accept any event
        // from TutorialRace2Finish up when forceCheckUnique is false; otherwise accept only while
        // the counter is zero. Example: TutorialDialog1 is accepted once, after which its counter
        // is 1 and later pushes return false. LevelUp is accepted on every unforced push, but a
        // forced push fails once its counter is above zero.
        if (evt != Event.Last
            && (!forceCheckUnique && evt >= Event.TutorialRace2Finish || Settings.Instance.profile.ProgressEvents.Tutorial[(int)evt] == 0))
        {
            // we have to save raised events between sessions
            ++Settings.Instance.profile.ProgressEvents.Tutorial[(int)evt];
            return true;
        }

        return false;
    }

    // Kind of utilitary functions for easer using

    /// <summary>
    /// Push Analytic event without parameters
    /// </summary>
    /// <param name="evt"></param>
    public static void Push(params Event[] evts)
    {
        // Tries each event in order with uniqueness forced, and stops after the first one
        // accepted, so at most one event is sent. Example: with A already counted, Push(A, B)
        // sends B; with neither counted, it sends only A.
        for (int i = 0, cnt = evts.Length; i < cnt; ++i)
        {
            if (Push(evts[i], true))
            {
                return;
            }
        }
    }

    public static bool Push(Event evt)
    {
        return Push(evt, false);
    }

    public static bool Push(Event evt, bool forceCheckUnique)
    {
        if (Process(evt, forceCheckUnique))
        {
            JAnalytics.SendEvent(evt);
            FlurryBridge.Instance.LogEvent(evt.ToString());
            return true;
        }

        return false;
    }

    /// <summary>
    /// Push Analytic event with parameters
    /// Params in format [param1_key, param1_value, param2_key, param2_value ..., paranN_key, paramN_value]
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="evtParams"></param>
    public static bool Push(Event evt, params string[] evtParams)
    {
        if (Process(evt, false))
        {
            JAnalytics.SendEvent(evt, evtParams);
            FlurryBridge.Instance.LogEvent(evt.ToString(), evtParams);
            return true;
        }
        return false;
    }

    public static void Push(Event evt, List<Tuple<string, string>> evtParams, bool forceCheckUnique = false)
    {
        if (Process(evt, forceCheckUnique))
        {
            // Flattens the tuples in list order into alternating keys and values, so two tuples
            // become key1, value1, key2, value2. Unlike the bool overloads, this one does not
            // report whether the event was accepted.
            int count = evtParams.Count;
            string[] paramsAsArray = new string[count * 2];

            for (int i = 0; i < count; ++i)
            {
                paramsAsArray[i * 2] = evtParams[i]._1;
                paramsAsArray[i * 2 + 1] = evtParams[i]._2;
            }

            JAnalytics.SendEvent(evt, paramsAsArray);
            FlurryBridge.Instance.LogEvent(evt.ToString(), paramsAsArray);
        }
    }

    public static void Push(Event evt, bool forceCheckUnique, params string[] evtParams)
    {
        if (Process(evt, forceCheckUnique))
        {
            JAnalytics.SendEvent(evt, evtParams);
            FlurryBridge.Instance.LogEvent(evt.ToString(), evtParams);
        }
    }

    /// <summary>
    /// Use this function if we need to ckeck current state of event from other known event.
    /// </summary>
    /// <param name="start"></param>
    /// <param name="end"></param>
    /// <param name="required"></param>
    /// <param name="evtParams"></param>
    public static void PushSequence(Event start, Event end, Event required, params string[] evtParams)
    {
        // Works on the counters directly rather than through Process, so LastTutorEvent is not
        // updated and the repeat rule for events from TutorialRace2Finish up does not apply.
        var progressEvents = Settings.Instance.profile.ProgressEvents.Tutorial;

        // event is not required or and required already pushed
        if (required != Event.Last && progressEvents[(int)required] == 0)
            return;

        // Counts and sends only the first uncounted event in the inclusive range, so repeated
        // calls step through the range one event per call. Example: over
        // TutorialRace2Finish..TutorialRace4Finish with the first counted, TutorialRace3Finish is
        // sent. Once every event in the range is counted, a call does nothing.
        for (; start <= end; ++start)
        {
            if (progressEvents[(int)start] == 0)
            {
                ++progressEvents[(int)start];
                JAnalytics.SendEvent(start, evtParams);
                FlurryBridge.Instance.LogEvent(start.ToString(), evtParams);
                break;
            }
        }
    }


    public static Event CanPushUniq(Event start, Event end)
    {
        // Read-only version of the scan in PushSequence. It returns the first uncounted event, or
        // Last when all are counted or start is after end.
        var progressEvents = Settings.Instance.profile.ProgressEvents.Tutorial;

        for (; start <= end; ++start)
        {
            if (progressEvents[(int)start] == 0)
            {
                return start;
            }
        }

        return Event.Last;
    }

    // EVENTS DECLARATIONS

    public enum Event
    {

        /// <summary>
        /// Numeric values index the saved Tutorial counters directly, so renumbering an entry would
        /// attach it to another event's saved count. Last (255) serves as the "none" marker in
        /// Process, PushSequence and CanPushUniq.
        /// </summary>
        TutorialDialog1 = 1,
        TutorialRace1Start = 2,
        TutorialRace1Launch = 3,
        TutorialRace1Shift1 = 4,
        TutorialRace1Shift2 = 5,
        TutorialRace1Shift3 = 6,
        TutorialRace1Shift4 = 7,
        TutorialRace1Right = 8,
        TutorialRace1Left = 9,
        TutorialRace1Nitro = 10,
        TutorialDialog2 = 11,
        TutorialStoryUnlock = 12,
        TutorialDialog3 = 13,
        TutorialRace2Start = 14,
        TutorialRace2Launch = 15,
        TutorialRace2Shift1 = 16,
        TutorialRace2Shift2 = 17,
        TutorialRace2Win = 18,
        TutorialRace2BadLaunch = 19,
        TutorialRace3Start = 20,
        TutorialRace3Launch = 21,
        TutorialRace3Shift1 = 22,
        TutorialRace3Win = 23,
        TutorialRace4Start = 24,
        TutorialRace4Launch = 25,
        TutorialRace4Shift1 = 26,
        TutorialRace4Lose = 27,
        TutorialDivisionUnlock = 28,
        TutorialRace5Start = 29,
        TutorialRace5Win = 30,
        TutorialUpgradeScreenOpen = 31,
        TutorialUpgrade1Drag = 32,
        TutorialUpgrade1Install = 33,
        TutorialUpgradeTapChange1 = 34,
        TutorialUpgrade2Drag = 35,
        TutorialUpgrade2Install = 36,
        TutorialUpgradeScreenExit = 37,
        TutorialStreetRaceUnlock = 38,
        TutorialRace6Start = 39,
        TutorialRace6Win = 40,
        TutorialNoMoneyInfo = 41,
        TutorialBankScreenOpen = 42,
        TutorialMoneyPackEarned = 43,
        TutorialUpgradeShopOpen = 44,
        TutorialKitsPackBought = 45,
        TutorialUpgradeScreenOpen2 = 46,
        TutorialEliteRaces = 47,
        TutorialRace7Start = 48,
        TutorialRace7Win = 49,

        // ALL SEQUENCE EVENTS BELOW THIS LINE
        TutorialRace2Finish = 50,
        TutorialRace3Finish = 51,
        TutorialRace4Finish = 52,
        TutorialRace5Finish = 53,
        TutorialRace6Finish = 54,
        TutorialRace7Finish = 55,

        TutorialUpgradeTapChange2 = 56,
        TutorialUpgrade3Drag = 57,
        TutorialUpgrade3Install = 58,
        TutorialBurnoutHint = 59,
        TutorialBurnoutSuccess = 60,

        TutorialBlackMarketOpen = 61,
        TutorialWorkshopOpen = 62,
        TutorialOnlineLadderOpen = 63,

        /// <summary>
        /// Values below TutorLast update LastTutorEvent in Process. Unforced pushes accept values
        /// from TutorialRace2Finish (50) up repeatedly, which covers the later tutorial entries and
        /// everything after this marker.
        /// </summary>
        TutorLast = 100,

        // EVENTS THAT CAN OCCUR MULTIPLE TIMES ONCE AFTER TARGET ACTION IS COMPLETE
        Race8Start_v2 = 101,
        Race9Start_v2 = 102,
        Race10Start_v2 = 103,
        Race11Start_v2 = 104,
        Race12Start_v2 = 105,
        Race13Start_v2 = 106,
        Race14Start_v2 = 107,
        Race15Start_v2 = 108,
        Race16Start_v2 = 109,
        Chapter1Complete = 110,
        Chapter2Complete = 111,
        Chapter3Complete = 112,
        Chapter4Complete = 113,
        Chapter5Complete = 114,
        LevelUp = 115,
        RaceFinishStory = 116,
        RaceWinStory = 117,
        RaceFinishDivision = 118,
        RaceWinDivision = 119,
        RaceFinishStreet = 120,
        RaceWinStreet = 121,
        RaceFinishProStreet = 122,
        RaceWinProStreet = 123,
        RaceFinishUnderground = 124, 
        Race1WinUnderground = 125,
        Race2WinUnderground = 126,
        Race3WinUnderground = 127,
        Race4WinUnderground = 128,
        Race5WinUnderground = 129,
        Race6WinUnderground = 130,
        RaceLoseUnderground = 131,
        TakeRewardUnderground = 132,
        RaceLoseDrag = 133,
        RaceLoseSlalom = 134,
        RaceStartChapter = 135,
        AddGoldSmall = 136,
        AddGoldMedium = 137,
        AddGoldLarge = 138,
        AddGoldHuge = 139,
        AddGold = 140,
        AddCashSmall = 141,
        AddCashMedium = 142,
        AddCashLarge = 143,
        AddCashHuge = 144,
        AddCash = 145,
        AddMoneyPack_1T = 146,
        AddMoneyPack_2T = 147,
        AddMoneyPackFail = 148,
        BankGoldTabOpen = 149,
        BankGoldPackTap = 150,
        BankCashTabOpen = 151,
        BankCashPackTap = 152,
        SpendCash = 153,
        SpendGoldAfterPurchace = 154,
        SpendCashAfterPurchace = 155,
        SpendGoldAfterPurchaceFT = 156,
        SpendCashAfterPurchaceFT = 157,
        BuyStyling = 158,
        BuyCar = 159,
        BuyCarC_FT = 160,
        InstallUpgrade = 161,
        BuyGas = 162,
        GasOutFT = 163,
        GasOut = 164,
        UPGRADE = 165,
        BuyUpgradePackStreet = 166,
        BuyUpgradePackRace = 167,
        BuyUpgradePackPro = 168,
        BuyBoosterNitromethane = 169,
        BuyBoosterSuperNitro = 170,
        BuyBoosterInsurance = 171,
        BuyBoosterProtection = 172,
        BuyRaceRestart = 173,
        ExpireBoosterNitromethane = 174,
        ExpireBoosterSuperNitro = 175,
        ExpireBoosterInsurance = 176,
        ExpireBoosterProtection = 177,
        SpendGold = 178,
        BuyCarB_FT = 179,
        BuyCarA_FT = 180,
        BuyCarM_FT = 181,
        BuyCarS_FT = 182,
		BuyCarE_FT = 183,    //Added late
        BuyUpgradePackCustom = 184,
        RaceFinishDailyRace = 185,
        RaceWinDailyRace = 186,
        RestartDailyRace = 187,
        RaceFinishBoss = 188,
        RaceWinBoss = 189,
        RestartOnlineLadder = 190,
        OnlineLadderDailyReward = 191,
        OnlineLadderAttempPurchase = 192,
        RaceFinishOnlineLadder = 193,
        RaceWinOnlineLadder = 194,
        BuyBoosterVP = 195,
        ExpireBoosterVP = 196,
        BankMegaPackTap = 197,
        ProductOffer1 = 198,
        ProductOffer2 = 199,
        ProductOffer3 = 200,
        ProductOffer4 = 201,
        ProductOffer5 = 202,
        ProductMegaPack = 203,

        PotentialPurchase = 249,

        BlackMarketVideoAds = 250,
        UnityVideoAds = 251,

        UserComeBack = 252, // only for start chapter, creates a lot of events
        LevelStats = 253,
        HardwareInfo = 254,

        Last = 255
    }
}
