/*
 * Runs the daily online ladder screen. It fetches a signed race context (player stats and an
 * opponent list) from a remote Thrift service, shows rank, rewards, attempts left and opponent
 * cards, sells extra attempts, refreshes the opponent list, and starts a race against those
 * opponents. Each blocking service call runs on a worker thread while a coroutine polls every
 * frame, and the result is applied on the main thread. All state is shared through the saved
 * profile's OnlineLadder record. PrepareRoutine pushes the screen only after Selected holds a
 * usable context, because OnPush, ReadOpponents and Repaint all dereference it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using com.cyrevex.dragracing.protocol.common;
using com.cyrevex.dragracing.protocol.ladder;
using Thrift.Protocol;
using Thrift.Transport;
using UnityEngine;

public class LadderInit : IScreen
{
    /// <summary>
    /// Holds the level chosen for the race. OnRace clones selectedLevel from the static
    /// selectedInfo, so selectedInfo must be set before the race button is pressed.
    /// </summary>
    public class SelectedLevelInfo
    {
        public int selectedChapter;
        public LevelData selectedLevel;
        public LevelsSequence selectedSequence;
    }

    /// <summary>
    /// Pairs a server opponent with its decoded payload and its avatar download. imageSet records
    /// that the downloaded texture was applied, so Update assigns it only once. OnRace hands these
    /// objects on to OnlineLadderController.
    /// </summary>
    public class OpponentInfo
    {
        public NetworkModel.OnlineOpponentInfo extInfo;
        public Opponent opponent;
        public WWW imageUrl;
        public bool imageSet;
    }

    public static SelectedLevelInfo selectedInfo;

    public UIButton raceButton;
    public UIButton buyOne;
    public UILabel buyOneLabel;
    public UIButton buyPack;
    public UILabel buyPackLabel;
    public UIButton refresh;
    public UILabel refreshPrice;
    public UIWidget chancesGroup;
    public UIWidget chancesBuyGroup;
    
    public UILabel chancesBuyAttempts;
    public UILabel attemptsLeftLabel;
    public UILabel attemptsLabel;

    [MultilineAttribute(8)]
    public string errorText = "Server is unavailable.\n\nPlease, check your internet connection or try later.";
    public string modifiedSaveText = "Online services not available for modified profiles.";

    [Header("Place")]
    public UILabel place;
    public UILabel currentPlaceReward;
    public UILabel placeWithNextReward;
    public UILabel nextPlacePlaceReward;
    public UILabel lastPlace;
    public UILabel racesLost;
    [SerializeField]
    private TimerContainer timerContainer;

    [Space(10)]
    public UITexture playerAvatar;

    [Space(10)]
    public List<ResultScreenPlayerRecord> opponents;

    private Texture defaultAvatarIcon;

    /// <summary>
    /// The refresh price goes in the first Money argument and the attempt prices in the second, so
    /// the two kinds of purchase are charged through different Money fields.
    /// </summary>
    private ObscuredInt refreshPriceVal = 1000;
    /// <summary>
    /// SetupAdditionalPurchase sets this from the onlineLadder table. It falls back to the defaults
    /// 30, 50 and 3 when no matching column exists.
    /// </summary>
    private ObscuredInt singleAttempPrice;
    private ObscuredInt packAttempPrice;
    private ObscuredInt packSize;

    /// <summary>
    /// This is static so a download started in OnPush outlives a single screen instance. OnPush
    /// starts a new download only when there is no social avatar and no finished download.
    /// </summary>
    public static WWW avatarUrl;
    private bool avatarSet;

    private List<OpponentInfo> opponentsInfo;
    /// <summary>
    /// Counts down the ladder day. When its value drops below zero, Update clears the timer and
    /// refreshes the opponents.
    /// </summary>
    private TimerEventsContainer.TimerAction dayTimer;

    /// <summary>
    /// Coroutines are started on the ScreenController instance, so their lifetime follows that
    /// object rather than this screen.
    /// </summary>
    private static MonoBehaviour CoroutineStarterLocal
    {
        get { return ScreenController.instance; }
    }

    private void Awake()
    {
        // The label's authored text is kept as a format string, and RepaintButtons fills its {0}
        // with the pack size.
        buyAttemptsFormat = chancesBuyAttempts.text;
        if (playerAvatar)
        {
            defaultAvatarIcon = playerAvatar.mainTexture;
        }
        raceButton.AddOnClick(new EventDelegate(OnRace));
        if (buyOne != null)
        {
            buyOne.AddOnClick(new EventDelegate(BuyOne));
        }
        buyPack.AddOnClick(new EventDelegate(BuyPack));
        refresh.AddOnClick(new EventDelegate(Refresh));

        // SetupAdditionalPurchase, called just below, reads the onlineLadder table.
        if (UpgradeData2.onlineLadder == null)
        {
            UpgradeData2.ReloadTables();
        }

        SetupAdditionalPurchase();

        dayTimer = TimerEventsContainer.Get(TimerEvents.OnlineLadder);
    }

    /// <summary>
    /// Once this is true, the prices stay as computed for the life of this component.
    /// </summary>
    private bool purchaseSetupped;

    /// <summary>
    /// Picks the price column for the next purchase of the day. It starts at purchases made plus
    /// one and steps down until the table has a column with that number. Example: 4 purchases made
    /// with columns "1".."3" present gives cur 5, then 4, then 3, so column "3" is used. If cur
    /// reaches 0, the defaults stay. When no context is selected it returns without marking setup
    /// done, so a skipped call in Awake is retried from RepaintButtons.
    /// </summary>
    private void SetupAdditionalPurchase()
    {
        if (purchaseSetupped || Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected == null)
        {
            return;
        }

        var cur = Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected.Player.AttemptsPurchasesThisDay + 1;
        while (cur > 0 && !UpgradeData2.onlineLadder.HasColumn(cur.ToString()))
        {
            cur--;
        }

        singleAttempPrice = 30;
        packAttempPrice = 50;
        packSize = 3;

        var key = cur.ToString();
        if (cur > 0)
        {
            singleAttempPrice = (int) UpgradeData2.onlineLadder.GetValue("SinglePrices", key);
            packAttempPrice = (int) UpgradeData2.onlineLadder.GetValue("PacketPrices", key);
            packSize = (int) UpgradeData2.onlineLadder.GetValue("Attemps", key);
        }

        purchaseSetupped = true;
    }

    private void Refresh()
    {
        Money money = new Money(refreshPriceVal, 0);
        // SpendIt decides whether the amount can be spent. If not, the bank screen opens for this
        // purchase type with the same Money.
        if (money.SpendIt(Money.SpendType.RefreshOnlineLadder))
        {
            CoroutineStarterLocal.StartCoroutine(RefreshOpponents());
        }
        else
        {
            ScreenController.instance.ShowBank(ScreenController.Transition2Bank.LadderRefresh, money);
        }
    }

    private void BuyOne()
    {
        // Without a connection the click is ignored before any currency is spent.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder;
        Money money = new Money(0, singleAttempPrice);
        if (money.SpendIt(Money.SpendType.AttempOnlineLadder))
        {
            // The purchase index reported here is the one about to be made, which is the same
            // number SetupAdditionalPurchase looks up first.
            GameEvents.Push(GameEvents.Event.OnlineLadderAttempPurchase, 
                "Purchase", (info.Selected.Player.AttemptsPurchasesThisDay + 1).ToString(),
                "Amount", "one"); 
            // Currency has already been taken at this point, and PurcahseRequest then asks the
            // server for one attempt.
            CoroutineStarterLocal.StartCoroutine(PurcahseRequest(1, money));
        }
        else
        {
            ScreenController.instance.ShowBank(ScreenController.Transition2Bank.LadderBuyOne, money);
        }
    }

    private void BuyPack()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return;
        }
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder;
        Money money = new Money(0, packAttempPrice);
        if (money.SpendIt(Money.SpendType.AttempOnlineLadder))
        {
            GameEvents.Push(GameEvents.Event.OnlineLadderAttempPurchase,
                "Purchase", (info.Selected.Player.AttemptsPurchasesThisDay + 1).ToString(),
                "Amount", "pack");
            // The pack size comes from the "Attemps" row of the table, or 3 by default.
            CoroutineStarterLocal.StartCoroutine(PurcahseRequest(packSize, money));
        }
        else
        {
            ScreenController.instance.ShowBank(ScreenController.Transition2Bank.LadderBuyPack, money);
        }
    }

    /// <summary>
    /// Switches between the race view, used while attempts remain, and the buy view, used when none
    /// remain. Example: packSize 3 with 2 attempts left shows "2" and "/ 3". With 5 left, the "/ 3"
    /// label is hidden because the count exceeds one pack.
    /// </summary>
    private void RepaintButtons()
    {
        SetupAdditionalPurchase();
        var player = Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected.Player;
        var attempsLeft = player.AttemptsLeftThisDay;
        if (refreshPrice)
        {
            refreshPrice.text = string.Format("{0}", refreshPriceVal);
        }

        if (attempsLeft > 0)
        {
            chancesGroup.gameObject.SetActive(true);
            chancesBuyGroup.gameObject.SetActive(false);
            if (buyOne != null)
            {
                buyOne.gameObject.SetActive(false);
            }
            raceButton.gameObject.SetActive(true);
            attemptsLeftLabel.text = attempsLeft.ToString();
            attemptsLabel.gameObject.SetActive(attempsLeft <= packSize);
            attemptsLabel.text = string.Format("/ {0}", packSize);
        }
        else
        {
            chancesGroup.gameObject.SetActive(false);
            chancesBuyGroup.gameObject.SetActive(true);
            // buyAttemptsFormat was captured in Awake, so the pack size lands in the label's own
            // wording.
            chancesBuyAttempts.text = string.Format(buyAttemptsFormat, packSize);
            if (buyOne != null)
            {
                buyOne.gameObject.SetActive(true);
                buyOneLabel.text = singleAttempPrice.ToString();
            }
            raceButton.gameObject.SetActive(false);
            buyPackLabel.text = packAttempPrice.ToString();
        }
    }

    /// <summary>
    /// Blocks a second PrepareRoutine while one is running. Every exit after it is set clears it
    /// again.
    /// </summary>
    private bool prepareRoutine;
    private string buyAttemptsFormat;

    /// <summary>
    /// Entry point for opening the ladder. It starts sign-in when needed and hands over to
    /// PrepareRoutine, which pushes this screen itself once a context is ready.
    /// </summary>
    public void PrepareScreen()
    {
        if (prepareRoutine)
        {
            return;
        }
        bool waitSignin = false;
        if (!SocialHelper.instance.isSignIn)
        {
            SocialHelper.instance.AssociateWithGameNetwork();
            waitSignin = true;
        }
        CoroutineStarterLocal.StartCoroutine(PrepareRoutine(waitSignin));
    }

    /// <summary>
    /// The checks run in order: account lock, connectivity, any request still finishing, sign-in,
    /// then a fresh context. Only after all of them pass does UpdateAfterResponse push the screen.
    /// </summary>
    private IEnumerator PrepareRoutine(bool waitSignIn)
    {
        if (Settings.Instance.profile.Account.ILocked)
        {
            yield break;
        }
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            MsgBox.ShowMsgBox(errorText, null);
            yield break;
        }
        prepareRoutine = true;
        // Waits while OnlineLadder reports a request still finishing, so the context is not
        // fetched during it.
        while (OnlineLadder.Instance.inFinishRequest)
        {
            yield return null;
        }
        if (waitSignIn)
        {
            while (SocialHelper.instance.busy)
            {
                yield return null;
            }
        }
        if (!SocialHelper.instance.isSignIn)
        {
            MsgBox.ShowMsgBox(errorText, null);
            prepareRoutine = false;
            yield break;
        }
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder; 
        // A stored day older than 24*60*60 global time units (seconds, if GetGlobalTime counts
        // seconds) is discarded along with its context.
        if (info.DayStarted + 24 * 60 * 60 < Notifications.GetGlobalTime())
        {
            info.DayStarted = Notifications.GetGlobalTime();
            info.Selected = null; 
        }
        bool updateTimer = false;
        // A context older than 15 minutes is fetched again. Example: StartTime 1000 at global time
        // 1901 is stale, since 1000 < 1901 - 900.
        if (info.Selected == null || info.Selected.Player == null || info.Selected.StartTime < Notifications.GetGlobalTime() - 15*60) //15 minutes check
        {
            info.Selected = null;
            ProgressPopup.Show(ProgressPopup.Type.Connecting);
            // Waits for the worker thread. The PopScreen(1) that follows removes the progress
            // popup shown just before.
            yield return CoroutineStarterLocal.StartCoroutine(PrepareRequest(info));
            
            Settings.Instance.SaveProfile();
            ScreenController.instance.PopScreen(1);
            if (info.Selected == null || info.Selected.Player == null)
            {
                prepareRoutine = false;
                MsgBox.ShowMsgBox(errorText, null);
                yield break;
            }
            // Only a newly fetched context restarts the day timer, so a cached context keeps its
            // running Timer.
            updateTimer = true;
        }
        // The server flags modified profiles. Their context is dropped so the next attempt fetches
        // again.
        if (info.Selected.Player.Cheater)
        {
            MsgBox.ShowMsgBox(modifiedSaveText, null);
            info.Selected = null;
            prepareRoutine = false;
            yield break;    
        }
        prepareRoutine = false;
        UpdateAfterResponse(info, updateTimer, true);
    }

    /// <summary>
    /// Applies a context. It can restart the day countdown, grants any collected daily reward once,
    /// and can push the ladder screen.
    /// </summary>
    private void UpdateAfterResponse(NetworkModel.OnlineLadder info, bool updateTimer, bool pushLadder)
    {
        if (updateTimer)
        {
            // The /1000 turns the millisecond difference into seconds, leaving the seconds
            // remaining of a 86400-second day. Example: 3600000 elapsed gives 82800. Values under
            // 60 are raised to 60, so Update does not refresh at once.
            var time = 60*60*24 - (info.Selected.Context.Time - info.Selected.Player.TimeDayStarted) /1000;
            if (time < 60) time = 60;
            info.Timer = new NetworkModel.VisualTimer(UnbiasedTime.Instance.Now().Ticks, (int)time);
            dayTimer.Init();
        }

        int reward = 0;
        int currentPlace = 0;
        // A reward is paid only for a newer server day start and a reward time not yet processed,
        // so fetching the same context again does not pay twice.
        if (info.Selected.Player.TimeDayStarted > info.DayStarted)
        {
            info.DayStarted = info.Selected.Player.TimeDayStarted;
            var res = info.Selected.Player.CollectedDailyReward;
            if (res != null && info.DailyRewardTimeProcessed < res.Time)
            {
                info.DailyRewardTimeProcessed = res.Time;
                reward = res.Reward;
                currentPlace = res.Rank;
            }
        }

        // The ladder is pushed before the reward screen, so the reward screen sits on top of it.
        if (pushLadder)
        {
            ScreenController.instance.PushScreen<LadderInit>(true, true);
        }

        info.PossibleDailyReward = info.Selected.Player.DailyReward;

        if (reward > 0)
        {
            GameEvents.Push(GameEvents.Event.OnlineLadderDailyReward, "Rank", currentPlace.ToString(), "Amount", reward.ToString());
            Money.AddIt(new Money(0, reward));
            var dailyReward = ScreenController.instance.PushScreen<LadderDailyRewardScreen>(true, true);
            dailyReward.reward.text = reward.ToString();
            dailyReward.place.text = currentPlace.ToString();
            Settings.Instance.SaveProfile();
        }
    }

    /// <summary>
    /// Drops the current context and fetches a new one, then re-reads opponents and repaints in
    /// place without pushing the screen again.
    /// </summary>
    private IEnumerator RefreshOpponents()
    {
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder; 
        info.Selected = null;
        ProgressPopup.Show(ProgressPopup.Type.Connecting);
        yield return CoroutineStarterLocal.StartCoroutine(PrepareRequest(info));
        ScreenController.instance.PopScreen(1);
        // With no context to show, a second PopScreen(1) runs before the error message.
        if (info.Selected == null)
        {
            ScreenController.instance.PopScreen(1);
            MsgBox.ShowMsgBox(errorText, null);
        }
        else
        {
            UpdateAfterResponse(info, true, false);
            ReadOpponents();
            Repaint();
        }
        
        Settings.Instance.SaveProfile();
    }

    public override void OnPush()
    {
        base.OnPush();
        if (SocialHelper.instance.avatar == null && (avatarUrl == null || !avatarUrl.isDone))
        {
            if (SocialHelper.instance.avatarUrl != null && SocialHelper.instance.avatarUrl.Length > 0)
            {
                avatarUrl = new WWW(SocialHelper.instance.avatarUrl);
            }
        }
        ReadOpponents();
        Repaint();
    }

    /// <summary>
    /// Decodes each opponent's compact-protocol payload into name, car and avatar URL, and starts a
    /// download when the URL is non-empty. A payload that fails to decode still yields an entry
    /// named "hidden" with the player's current car, so indexes stay aligned with context.Opponents
    /// and with the slots in Repaint and OnRace.
    /// </summary>
    public void ReadOpponents()
    {
        RaceContext context = Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected.Context;
        // Each call builds a new list, and imageSet starts false for every entry.
        opponentsInfo = new List<OpponentInfo>();
        for (int i = 0; i < context.Opponents.Count; i++)
        {
            try
            {
                opponentsInfo.Add(new OpponentInfo
                {
                    opponent = context.Opponents[i],
                    extInfo = TMemoryBuffer.DeSerializeCompact<NetworkModel.OnlineOpponentInfo>(context.Opponents[i].RaceDetails.Payload),
                    imageSet = false
                });
                var info = opponentsInfo[opponentsInfo.Count - 1];
                info.imageUrl = info.extInfo.AvatarUrl == null || info.extInfo.AvatarUrl.Length <= 0 ? null : new WWW(info.extInfo.AvatarUrl);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                var hidden = new OpponentInfo
                {
                    opponent = context.Opponents[i],
                    extInfo = new NetworkModel.OnlineOpponentInfo("hidden", Settings.Instance.currentCar, null, null),
                    imageSet = false
                };
                opponentsInfo.Add(hidden);
                hidden.imageUrl = null;
            }
        }
    }

    private void Repaint()
    {
        Player player = Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected.Player;
        // Rank 0 is shown as "-".
        place.text = player.Rank == 0 ? "-" : player.Rank.ToString();
        if (currentPlaceReward)
        {
            currentPlaceReward.text = player.DailyReward.ToString();
        }

        // NextRewardRank 0 means there is no next tier, so the current rank and reward fill both
        // labels.
        if (player.NextRewardRank == 0)
        {
            if (placeWithNextReward)
            {
                placeWithNextReward.text = player.Rank.ToString();
                nextPlacePlaceReward.text = player.DailyReward.ToString();
            }
        }
        else
        {
            if (placeWithNextReward)
            {
                placeWithNextReward.text = player.NextRewardRank.ToString();
                nextPlacePlaceReward.text = player.NextReward.ToString();
            }
        }

        // The group is shown only when at least one race was run since the last successful game,
        // e.g. "2/3".
        racesLost.transform.parent.gameObject.SetActive(player.RacesTotalSinceLastSuccessfulGame > 0);
        racesLost.text = string.Format("{0}/{1}", player.RacesLostSinceLastSuccessfulGame, player.RacesTotalSinceLastSuccessfulGame);

        // Shown only when the stored rank is a smaller positive number than the current one, e.g.
        // "5 to 8".
        lastPlace.transform.parent.gameObject.SetActive(player.RankLastSuccessfulGame < player.Rank && player.RankLastSuccessfulGame > 0);
        lastPlace.text = string.Format(LocaleContainer.Process("{0} to {1}"), player.RankLastSuccessfulGame, player.Rank);

        // Slots beyond the number of opponents are hidden. A finished download sets the avatar,
        // and otherwise the default icon captured in Awake is used.
        for (int i = 0; i < opponents.Count; i++)
        {
            if (opponentsInfo.Count <= i)
            {
                opponents[i].gameObject.SetActive(false);
                continue;
            }
            opponents[i].Setup(opponentsInfo[i].extInfo.CarInfo, opponentsInfo[i].extInfo.PlayerName, opponentsInfo[i].opponent.Rank.ToString(), false);
            if (opponentsInfo[i].imageUrl != null && opponentsInfo[i].imageUrl.isDone)
            {
                opponentsInfo[i].imageSet = true;
                if (opponents[i].avatar)
                {
                    opponents[i].avatar.mainTexture = opponentsInfo[i].imageUrl.texture;
                }
            }
            else if (opponents[i].avatar)
            {
                opponents[i].avatar.mainTexture = defaultAvatarIcon;
            }
        }
        if (playerAvatar)
        {
            // The social avatar takes precedence over the downloaded URL texture.
            if (SocialHelper.instance.avatar != null)
            {
                playerAvatar.mainTexture = SocialHelper.instance.avatar;
            }
            else if (avatarUrl != null && avatarUrl.isDone)
            {
                playerAvatar.mainTexture = avatarUrl.texture;
            }
        }

        RepaintButtons();
    }

    /// <summary>
    /// Spends gas, clones the selected level, fills it with the ladder opponents and loads its
    /// scene. If gas cannot be spent, the gas popup is given OnRace as its callback.
    /// </summary>
    private void OnRace()
    {
        if (!GasData.SpendGasForRace())
        {
            GasPopup.Show(() => OnRace());
            return;
        }
        // Cloning keeps the opponent edits below off the selected level. The clone survives the
        // scene load and is listed in GarageInitializer.destroyOnLoad.
        var levelData = (LevelData) Instantiate(selectedInfo.selectedLevel);
        GarageInitializer.destroyOnLoad.Add(levelData.gameObject);
        levelData.name = selectedInfo.selectedLevel.name;
        DontDestroyOnLoad(levelData.gameObject);
        levelData.levelsSequence = Settings.Instance.levelData.levelsSequence;
        Settings.Instance.levelData = levelData;
        PlaySoundCarStarter.Play(string.Empty);
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder;
        if (info.Selected.Player.AttemptsLeftThisDay <= 0)
        {
            Debug.LogError("Unable start, no available attemps");
            return;
        }

        // The context moves into OnlineLadderController and is cleared from the profile before
        // saving, so the next PrepareScreen fetches a new one.
        OnlineLadderController.opponentsInfo = new Dictionary<string, OpponentInfo>();
        OnlineLadderController.ladderInfo = info.Selected;
        OnlineLadderController.restartN = 0;
        info.Selected = null;
        Settings.Instance.SaveProfile();
        levelData.opponentData.Clear();
        for (int i = 0; i < opponentsInfo.Count; i++)
        {
            // The ids run "opponent1", "opponent2" and so on, and the same key links the level
            // entry to its OpponentInfo.
            string oppId = string.Format("opponent{0}", i + 1);
            NetworkModel.Car carInfo = opponentsInfo[i].extInfo.CarInfo;
            var oppCar = new LevelData.OpponentCar(oppId, carInfo.Model, opponentsInfo[i].extInfo.PlayerName);
            oppCar.customBodyPaintHolder = carInfo;
            oppCar.PresetId = carInfo.PaintId;
            oppCar.DefinePaint = true;
            // Converts milliseconds to seconds, e.g. 12345 becomes 12.345.
            oppCar.Time = opponentsInfo[i].opponent.RaceDetails.RaceTimeInMillis/1000.0f;
            oppCar.RuntimeRating = carInfo.Rating; 

            levelData.opponentData.Add(oppCar);
            OnlineLadderController.opponentsInfo[oppId] = opponentsInfo[i];
        }

        ActionButton.LoadScene(levelData.sceneName, levelData);
    }

    private void Update()
    {
        var info = Settings.Instance.profile.ProgressEvents.OnlineLadder; 
        if (info.Timer != null)
        {
            float _value = dayTimer.value;
            if (_value < 0f)
            {
                // Timer is cleared first, so expiry starts only one refresh.
                info.Timer = null;
                CoroutineStarterLocal.StartCoroutine(RefreshOpponents());
            }
            else
            {
                timerContainer.SetTime((int)_value);
            }
        }

        if (opponentsInfo != null && opponents != null)
        {
            // Loops over the smaller of the two counts, so extra slots or extra opponents are
            // skipped.
            int size = opponentsInfo.Count >= opponents.Count ? opponents.Count : opponentsInfo.Count;
            for (int i = 0; i < size; i++)
            {
                if (!opponentsInfo[i].imageSet && opponentsInfo[i].imageUrl != null && opponentsInfo[i].imageUrl.isDone)
                {
                    opponentsInfo[i].imageSet = true;
                    opponents[i].avatar.mainTexture = opponentsInfo[i].imageUrl.texture;
                }
            }
        }
        if (!avatarSet && avatarUrl != null && avatarUrl.isDone)
        {
            avatarSet = true;
            if (playerAvatar)
            {
                playerAvatar.mainTexture = avatarUrl.texture;
            }
        }
    }

    /// <summary>
    /// Carries either the response or the error text back from the worker thread.
    /// </summary>
    private class PrepareResult
    {
        public RacePrepareResponse data;
        public string message;
    }

    /// <summary>
    /// Runs on a worker thread. It opens an HTTP transport with the compact protocol and calls
    /// racePrepare. Any exception becomes message text and leaves data null, so the caller checks
    /// only data.
    /// </summary>
    private static PrepareResult Prepare(string serverAddr, RacePrepareRequest request)
    {
        PrepareResult result = new PrepareResult {data = null, message = string.Empty};

        try
        {
            var tp = new THttpClient(new Uri(serverAddr));
            var proto = new TCompactProtocol(tp);
            var service = new OnlineLadderService.Client(proto);

            tp.Open();
            result.data = service.racePrepare(request);
        }
        catch (ServiceException e)
        {
            result.message += "OnlineLadderService: " + e;
        }
        catch (Exception e)
        {
            result.message += "OnlineLadderService: Prepare throws " + e;
        }

        return result;
    }

    /// <summary>
    /// Runs Prepare on a new thread and yields each frame until the thread ends, so the blocking
    /// call does not stall frames. result is read only after the thread has finished. On success
    /// SetupCurrent stores the signed context and player, and callers judge success by
    /// info.Selected afterwards.
    /// </summary>
    private IEnumerator PrepareRequest(NetworkModel.OnlineLadder info)
    {
        PrepareResult result = null;
        var request = new RacePrepareRequest();
        request.PlayerId = SessionInfo.Instance.GetPlayerId();
        string addr = OnlineLadder.Instance.ServerAddr;
        // The address and request are built on the main thread before the thread starts, so the
        // worker only calls the service.
        Action worker = () => { result = Prepare(addr, request); };
        var worker_thread = new System.Threading.Thread(worker.Invoke);
        worker_thread.Start();

        do
        {
            yield return null;
        } while (worker_thread.IsAlive);

        try
        {
            if (result.data == null)
            {
                Debug.LogError(result.message);
            }
            else
            {
                OnlineLadder.SetupCurrent(result.data.RaceContextSigned, result.data.Player);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    private class PurcahseResult
    {
        public PurchaseAttemptsResponse data;
        public string message;
    }

    /// <summary>
    /// Same transport setup as Prepare, but it calls purchaseAttempts. Errors become message text
    /// with data left null.
    /// </summary>
    private static PurcahseResult Purchase(string serverAddr, PurchaseAttemptsRequest request)
    {
        PurcahseResult result = new PurcahseResult { data = null, message = string.Empty };

        try
        {
            var tp = new THttpClient(new Uri(serverAddr));
            var proto = new TCompactProtocol(tp);
            var service = new OnlineLadderService.Client(proto);

            tp.Open();
            result.data = service.purchaseAttempts(request);
        }
        catch (ServiceException e)
        {
            result.message += "OnlineLadderService: " + e;
        }
        catch (Exception e)
        {
            result.message += "OnlineLadderService: Purchase throws " + e;
        }

        return result;
    }

    /// <summary>
    /// On success, the stored player is replaced with the server's copy, which carries the new
    /// attempt counts. On failure it only logs. Either way the buttons repaint, the profile is
    /// saved and the progress popup opened here is popped.
    /// </summary>
    private IEnumerator PurcahseRequest(int amount, Money price)
    {
        ProgressPopup.Show(ProgressPopup.Type.Connecting);
        PurcahseResult result = null;
        var request = new PurchaseAttemptsRequest();
        request.Attempts = amount;
        request.PlayerId = SessionInfo.Instance.GetPlayerId();
        string addr = OnlineLadder.Instance.ServerAddr;
        Action worker = () => { result = Purchase(addr, request); };
        var worker_thread = new System.Threading.Thread(worker.Invoke);
        worker_thread.Start();

        do
        {
            yield return null;
        } while (worker_thread.IsAlive);

        if (result.data != null)
        {
            Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected.Player = result.data.Player;
        }
        else
        {
            Debug.LogError(result.message);
        }
        
        RepaintButtons();
        Settings.Instance.SaveProfile();
        ScreenController.instance.PopScreen(1);
    }

}
