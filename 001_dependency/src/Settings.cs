/*
 * Keeps the player's saved profile in one MonoBehaviour that survives scene loads, and routes
 * loading, car and upgrade changes, option changes and saving through it. On Awake the first
 * instance reads device data, hooks store events, spawns helper prefabs and loads the profile from
 * disk. If the file is unreadable it falls back to a legacy format or a fresh profile, then fills
 * missing fields in CheckOptionalFields. Callers request saves with SaveProfile, and Update writes
 * on a later frame unless saving is delayed; the write uses a temp and backup file pair that
 * LoadProfile can recover from. Count caches for free and premium upgrade cards are rebuilt after
 * each card change, and the static Instance accessor exposes the singleton until it is destroyed.
 */
using System;
using System.Net;
using UnityEngine;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class Settings : MonoBehaviour
{
	/// <summary>
	/// Baked into saveName, so with 13 the save file is "Settings_v13.bin".
	/// </summary>
	private const int settingVersion = 13;
	/// <summary>
	/// Written into every save. On load, a save whose SaverVersion is greater than this is treated
	/// as unsupported and is never overwritten.
	/// </summary>
	private const int _saverVersion = 5;
	/// <summary>
	/// Set by OnDestroy of the live singleton and cleared in Awake. While set, Instance and
	/// WeakInstance return null instead of creating a new Settings object during shutdown.
	/// </summary>
	private static bool _exiting = false;

	private static Settings instance;
	private static bool _unsopportedSave;
	private static bool _showLegacyWarning;
	private static bool _wasConverted = false;

	/// <summary>
	/// Filled in GetDeviceData from the platform data directory plus "files"; dirName and fileName
	/// are built on it.
	/// </summary>
	private static string saveDataPath;
	private static string deviceId = "fakeid";

	/// <summary>
	/// Evaluated once at type initialization from the constant, giving "Settings_v13".
	/// </summary>
	public static string saveName = string.Format("Settings_v{0}", settingVersion);

	public static int saverVersion {
		get { return _saverVersion; }
	}

	public static int customPresetId = -10;
	public static int commonUpgradesNum = 5;

	public static string dirName {
		get { return saveDataPath; }
	}

	public static string DeviceId {
		get { return deviceId; }
	}

	public static string fileName {
		get { return Path.Combine(dirName, saveName + ".bin"); }
	}

	/// <summary>
	/// Older save location under Unity's persistentDataPath. LoadProfile reads it only when the
	/// file at fileName does not exist; saves always go to fileName.
	/// </summary>
	public static string fileNameOldAndroid {
		get { return Path.Combine(Application.persistentDataPath, saveName + ".bin"); }
	}

	public static bool UnsupportedSave {
		get { return _unsopportedSave; }
	}

	/// <summary>
	/// Once set, _SaveProfile returns without writing, so the newer save on disk is left untouched
	/// for the rest of the session.
	/// </summary>
	public static void SetUnsupportedSave() {
		_unsopportedSave = true;
	}

	public event Action<string> OnUpgradeCarToRace;

	/// <summary>
	/// Key-value scratch storage passed between scenes. SetProfile clears it when a different
	/// profile is installed.
	/// </summary>
	LevelSharedData _levelSharedData = new LevelSharedData();

	NetworkModel.Profile _profile = null;
	/// <summary>
	/// Unscaled time at which in-game time was last added to the profile. Both the profile setter
	/// and _SaveProfile reset it, so each interval is counted once.
	/// </summary>
	private float profileReferenceTime = 0f;
	public string playerCar;
	public bool forceSplit;
	public bool casualTacho;
	public bool musicEnabled = true;
	public bool metric;
	CarRating carRating;

	/// <summary>
	/// Initialized to empty delegates so they can be invoked without null checks.
	/// </summary>
	public Action OnSave = () => { };
	public Action OnProfileChanged = () => { };
	public Action<string> OnAddCar = a => { };

	bool _soundEnabled = true;
	bool _vibraEnabled = true;
	Money _fund = null;
	/// <summary>
	/// Returned by fund while the shop is not initialized, so callers always receive a Money
	/// object.
	/// </summary>
	Money _fundEmpty = new Money();

	NetworkModel.Car _currentCar = null;

	public LevelData levelData;
	public LevelsSequence levelSequence;

	/// <summary>
	/// Cache of free upgrade card counts, keyed by class name, then category, then grade. It is
	/// rebuilt from the profile inventory by RebuildCacheUpgradeCards.
	/// </summary>
	Dictionary<string, Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>>> upgradeCards;
	TimerEventsContainer.TimerAction ddrop;

	/// <summary>
	/// Tracks whether AcceptSert is currently attached to ServicePointManager, so it is never added
	/// or removed twice.
	/// </summary>
	bool sertValidationAdded;
	bool tvVersion = false;

	/// <summary>
	/// Sets the profile flag only once. The legacy warning is shown only the first time for a given
	/// profile.
	/// </summary>
	public void CheckOldVersionBeforeCloudSave() {
		if (!profile.Version.UnsupportedOldBuildWarning) {
			profile.Version.UnsupportedOldBuildWarning = true;
			_showLegacyWarning = true;
		}
	}
	public bool ShowLeagcyWarning {
		get { return _showLegacyWarning; }
		set { _showLegacyWarning = value; }
	}
	public bool WasConverted {
		get { return _wasConverted; }
		set { _wasConverted = value; }
	}

	public static string[] LocationAndroidPermissions = {
		"android.permission.ACCESS_FINE_LOCATION"
	};

	/// <summary>
	/// The private setter counts a new session, restarts in-game time measurement and reloads
	/// profileTimeStamp from the profile's stored timestamp. CreateProfile assigns _profile
	/// directly and so skips all three.
	/// </summary>
	public NetworkModel.Profile profile {
		get { return _profile; }
		private set {
			_profile = value;
			_profile.ProgressEvents.Sessions += 1;
			profileReferenceTime = Time.unscaledTime;
			_OnNewTimeStamp();
		}
	}

	public List<NetworkModel.Car> SplitScreenCars { get; set; }

	public void ClearStuff() {
		carRating.ClearStuff();
	}

	/// <summary>
	/// Starts at MaxValue and is replaced by the profile's timestamp on the first assignment or by
	/// SetTimeStamp.
	/// </summary>
	private DateTime profileTimeStamp = DateTime.MaxValue;

	/// <summary>
	/// Set by SaveProfile and consumed by Update or EnableSaving. Several requests in one frame
	/// collapse into a single write.
	/// </summary>
	private bool _saveRequest = false;
	/// <summary>
	/// While true, Update does not write. EnableSaving clears it and flushes any pending request at
	/// once.
	/// </summary>
	private bool _saveDelayed = false;

	public bool MusicEnabled {
		get {
			// Reports music as off while an external player is playing, without changing the
			// stored option.
			return musicEnabled && !ExternalMusicPlayer.isPlaying;
		}
	}

	public bool soundEnabled {
		get { return _soundEnabled; }
		// External sound settings and notifications are told only when the value actually changes.
		// The field and PlaySound2 are updated on every assignment.
		set {
			if ((_soundEnabled) != value) {
				SoundSettingChecker.SetSound(value);
				Notifications.SetSound(value);
			}
			_soundEnabled = value;
			PlaySound2.disableSound = !_soundEnabled;
		}
	}

	public static bool Exiting {
		get { return _exiting; }
	}

	public static bool LowMemDevice { get; private set; }

	public bool vibraEnabled {
		get { return _vibraEnabled; }
		// Stores false on devices without vibration, whatever value is assigned.
		set { _vibraEnabled = value && HapticIntegration.HasVibra(); }
	}

	/// <summary>
	/// Drops the cached balance so the next read queries the store again.
	/// </summary>
	public Money UpdateAndGetFund() {
		_fund = null;
		return fund;
	}

	/// <summary>
	/// Store balance-change handler. It only clears the cached fund, and the balance is recomputed
	/// lazily on next access.
	/// </summary>
	private static void OnCurrencyBalanceChanged(Soomla.Store.VirtualCurrency a, int _, int __) {
		if (Instance) {
			Instance._fund = null;
		}
	}

	public Money fund {
		// Built on demand from four store currencies and cached until a balance change or
		// UpdateAndGetFund clears it.
		get {
			if (!ShopDescription.IsInited()) {
				return _fundEmpty;
			}
			if (_fund == null) {
				Soomla.Store.VirtualCurrency premium_bonus_ingame = (Soomla.Store.VirtualCurrency)Soomla.Store.StoreInfo.GetItemByItemId("currency_premium10_bought");
				Soomla.Store.VirtualCurrency common_bonus_ingame = (Soomla.Store.VirtualCurrency)Soomla.Store.StoreInfo.GetItemByItemId("currency_common_bought");
				Soomla.Store.VirtualCurrency premium = (Soomla.Store.VirtualCurrency)Soomla.Store.StoreInfo.GetItemByItemId("currency_premium10");
				Soomla.Store.VirtualCurrency common = (Soomla.Store.VirtualCurrency)Soomla.Store.StoreInfo.GetItemByItemId("currency_common");
				// Argument order is common bonus, premium bonus, common, premium balances.
				_fund = new Money(common_bonus_ingame.GetBalance(), premium_bonus_ingame.GetBalance(), common.GetBalance(), premium.GetBalance());
			}
			return _fund;
		}
	}

	public NetworkModel.Car currentCar {
		get {
			// The cache is refreshed whenever the profile's CurrentCar name changes. If no owned
			// car has that name, the first car is used, which assumes at least one car is owned.
			if (_currentCar == null || _currentCar.Model != profile.CurrentCar) {
				_currentCar = profile.Cars.Find(a => a.Model == profile.CurrentCar);
				if (_currentCar == null) {
					_currentCar = profile.Cars[0];
				}
			}
			return _currentCar;
		}
	}

	public List<LevelData.OpponentCar> opponents {
		// Returns a new empty list when no LevelData is assigned, so callers can iterate without
		// checks.
		get { return (levelData ? levelData.opponentData : new List<LevelData.OpponentCar>()); }
	}

	public Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>> premiumCards {
		get;
		private set;
	}

	public bool IsRatingUpdating {
		get { return carRating.IsRatingUpdating; }
	}

	public LevelSharedData SharedData {
		get { return _levelSharedData; }
		set { _levelSharedData = value; }
	}

	/// <summary>
	/// Loads the named prefab through ResourcesLoader, instantiates it at the origin and keeps it
	/// across scene loads.
	/// </summary>
	private static GameObject InitPrefab(string name) {
		var prefab = ResourcesLoader.Load(name, false, true);
		GameObject go = Instantiate(prefab, Vector3.zero, Quaternion.identity) as GameObject;
		DontDestroyOnLoad(go);
		return go;
	}

	public void ResetLastGlobal() {
		// Captures the profile's stored global elapsed time as the baseline.
		LastGlobalTime = profile.ProgressEvents.GlobalElapsed;
	}	

	public long LastGlobalTime {
		get; private set;
	}

	public void ReinitGlobalTimer() {
		LastGlobalTime = Notifications.ReinitGlobalTimer();
	}



	/// <summary>
	/// Idempotent: repeated calls with the same state do nothing, so pause and resume can call it
	/// freely.
	/// </summary>
	private void SetCertValidationState(bool state) {
		if (state == sertValidationAdded) {
			return;
		}
		sertValidationAdded = state;
		if (state) {
			ServicePointManager.ServerCertificateValidationCallback += AcceptSert;
		} else {
			ServicePointManager.ServerCertificateValidationCallback -= AcceptSert;
		}
	}


	/// <summary>
	/// Asks the platform bridge whether the app runs on a TV. If that fails or reports false, any
	/// connected joystick with a non-empty name also marks the build as TV.
	/// </summary>
	private void CheckTv() {
		try {
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.selsario.unitybridge.ProxyActivity");
			tvVersion = pluginClass.CallStatic<bool>("IsOnTv");
		} catch (Exception e) {
			Debug.LogException(e);
		}
		if (!tvVersion) {
			string[] jnames = Input.GetJoystickNames();
			for (int i = 0; i < jnames.Length; ++i) {
				if (jnames[i] != null && jnames[i].Length > 0) {
					tvVersion = true;
					break;
				}
			}
		}
	}

	public static bool NoFineLocationPermission { get; set; }

	/// <summary>
	/// Three independent try blocks, so a failure reading the data path, the device id or the
	/// permission state does not stop the others. Each failure is only logged.
	/// </summary>
	private void GetDeviceData() {
		
		try {
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.selsario.unitybridge.ProxyActivity");
			saveDataPath = Path.Combine(pluginClass.CallStatic<String>("DataDir"), "files");
			if (!Directory.Exists(saveDataPath)) {
				Directory.CreateDirectory(saveDataPath);
			}
		} catch (Exception e) {
			Debug.LogException(e);
		}
	

		try {
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.selsario.unitybridge.ProxyActivity");
			deviceId = pluginClass.CallStatic<String>("DeviceId");
		} catch (Exception e) {
			Debug.LogException(e);
		}


		// Defaults to missing permission and is cleared only when the permission check positively
		// returns true, so any exception leaves it set.
		NoFineLocationPermission = true;
		try {
			AndroidJavaClass pluginClass = new AndroidJavaClass("com.selsario.permissions.PermissionGranter");
			if (pluginClass.CallStatic<bool>("CheckPermission", LocationAndroidPermissions[0])) {
				NoFineLocationPermission = false;
			}
		}
		catch (Exception e) {
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Only the first Settings object, or this one again, runs initialization. Later copies log and
	/// skip, and Start then deactivates them.
	/// </summary>
	void Awake() {
		_exiting = false;
		if (instance == null || instance == this) {

			CheckTv();
			GetDeviceData();

			if (forceSplit && levelData) {
				levelData.SplitScreen = true;
			}
			if (levelSequence && levelData && (levelData.levelsSequence == null)) {
				levelData.levelsSequence = levelSequence;
			}

			Notifications.static_init();
			// Unity reports systemMemorySize in megabytes, so devices under 600 MB are flagged as
			// low-memory.
			LowMemDevice = SystemInfo.systemMemorySize < 600;

			carRating = gameObject.AddComponent<CarRating>();

			// Certificate validation and store handlers are hooked before the prefabs that may use
			// network or store calls are created.
			SetCertValidationState(true);
			Soomla.Store.StoreEvents.OnMarketPurchase += ShopDescription.OnMarketPurchase;
			Soomla.Store.StoreEvents.OnMarketPurchaseCancelled += ShopDescription.OnMarketPurchaseCanceled;
			Soomla.Store.StoreEvents.OnCurrencyBalanceChanged += OnCurrencyBalanceChanged;

			InitPrefab("Store");
			InitPrefab("LevelDataCommon");
			InitPrefab("Flurry");

			// Must be assigned before LoadProfile, because CheckOptionalFields reads
			// Instance.profile. With instance still null, the Instance getter would create a
			// second Settings object.
			instance = this;
			LoadProfile();

			SetUserGroup();
			CheckDeletedCars();
			// Depends on the profile being loaded, and on CheckDeletedCars having already changed
			// the car list.
			LastGlobalTime = profile.ProgressEvents.GlobalElapsed;

			InitPrefab("PlatformIntegration");
			DontDestroyOnLoad(gameObject);

			ShopDescription.StartDelayedCheck();

			if (!LocaleContainer.Instance) {
				InitPrefab("LocaleContainer");
			}
			if (LocaleContainer.Instance) {
				LocaleContainer.Instance.SelectUserLang(profile);
			}

			ddrop = TimerEventsContainer.Get(TimerEvents.DoubleDrop);
			Apply();

			// A separate launch counter kept in the profile's Info map, incremented once per Awake
			// and then saved on the next Update.
			int n = profile.TryGetInfo("Session", 0);
			n += 1;
			profile.SetInfo("Session", n);
			SaveProfile();

			SupportRequest.CheckForSolution();
			CarBlueprints.CheckMultiplayerBlueprints();
			AdvertisingInfo.CheckForSubmit();

			// disable logging by default for all builds
			Debug.logger.logEnabled = false;
			// Logging is switched off only after initialization, so messages from loading and
			// setup above are still emitted.
			Debug.logger.filterLogType = LogType.Error;

		} else {
			Debug.Log("Skipping new settings object " + gameObject.name);
		}
	}

	public bool GasOffer { get { return false; } }

	public enum UserGroup {
		TestEnabled,
		TestDisabled
	}

	public UserGroup group { get; private set; }
	public string groupStr { get; private set; }

	void SetUserGroup() {
		// Splits players into two groups by the seconds component of the parsed save id. For
		// example, a save id ending in ":37" has 37 seconds, which is odd, so the group is
		// TestDisabled; ":36" gives TestEnabled.
		int seconds = DateTime.Parse(profile.Version.UniqSaveId).Second;

		group = (seconds % 2 == 0) ? UserGroup.TestEnabled : UserGroup.TestDisabled;
		groupStr = group.ToString();
	}

	/// <summary>
	/// Duplicate instances disable their GameObject here. The live one waits two frames before
	/// calling the platform bridge and sets the screen sleep timeout to 120 seconds.
	/// </summary>
	private IEnumerator Start() {
		if (instance != this) {
			gameObject.SetActive(false);
			yield break;
		}
		yield return null;
		yield return null;

		lock (this) {
			AndroidJavaClass androidClass = new AndroidJavaClass("com.selsario.unitybridge.ProxyActivity");
			if (androidClass != null) {
				androidClass.CallStatic("SetScreenOnStateFalse");
			}
			else {
				Debug.Log("com.selsario.unitybridge.ProxyActivity is null");
			}
		}
		Screen.sleepTimeout = 120;
	}

	public DateTime GetTimeStamp()
	{
		return profileTimeStamp;
	}


	public void SetTimeStamp()
	{
		// Uses UnbiasedTime converted to UTC and stores its string form, which _OnNewTimeStamp
		// parses back with DateTime.Parse.
		profileTimeStamp = UnbiasedTime.Instance.Now().ToUniversalTime();
		profile.TimeStamp = profileTimeStamp.ToString();
	}

	void _OnNewTimeStamp()
	{
		// Throws if the profile's TimeStamp string cannot be parsed.
		profileTimeStamp = DateTime.Parse(profile.TimeStamp);
	}

	public bool SaveDelayed { get { return _saveDelayed; } }

	void Update() {
		// Deferred write: saves happen at most once per frame and not while DisableSaving is in
		// effect.
		if (_saveRequest && !_saveDelayed) {
			_SaveProfile();
		}
	}

	public void DisableSaving() {
		_saveDelayed = true;
	}

	/// <summary>
	/// Static so it can be called without a reference. It also releases delayed Flurry events
	/// before writing any pending save.
	/// </summary>
	public static void EnableSaving() {
		if (instance == null) {
			return;
		}
		instance._saveDelayed = false;
		if (FlurryBridge.Instance) {
			FlurryBridge.Instance.EmitDelayed();
		}
		if (instance._saveRequest) {
			instance._SaveProfile();
		}
	}

	public void SaveProfile() {
		_saveRequest = true;
	}

	/// <summary>
	/// Performs the actual write. It first updates in-game time, versions, gas, timestamps, device
	/// id, options and global time from live state, then serializes the profile with Thrift.
	/// Exceptions are logged and not rethrown, and OnSave is not called when one occurs.
	/// </summary>
	void _SaveProfile() {
		
		if (UnsupportedSave) {
			return;
		}
		try {

			Notifications.TrySetupNotifications();

			// Adds the unscaled time since the last reference. For example, a reference of 10 s
			// and a current time of 70 s adds 60 s, then the reference moves to 70 s.
			profile.ProgressEvents.IngameTime += Time.unscaledTime - profileReferenceTime;
			profileReferenceTime = Time.unscaledTime;

			profile.Version.SaverVersion = saverVersion;
			profile.Inventory.Gas = InfoCarData.instance.gasData.GetAmount();
			SetTimeStamp();
			profile.DeviceId = DeviceId;

			profile.Options.MusicEnabled = musicEnabled;
			profile.Options.SoundEnabled = soundEnabled;
			profile.Options.Metric = metric;
			profile.Options.VibrationEnabled = vibraEnabled;

			profile.ProgressEvents.GlobalElapsed = Notifications.GetGlobalTime();

			var serializedStuff = Thrift.Transport.TMemoryBuffer.Serialize(profile);

			// save checksum
			var md5 = System.Security.Cryptography.MD5.Create();
			// The MD5 of the serialized bytes is stored in Soomla key-value storage as a hex
			// string with dashes, for example "3F-A1-...".
			var checksum = md5.ComputeHash(serializedStuff);
			string checksumStr = BitConverter.ToString(checksum);
			Soomla.KeyValueStorage.SetValue("savehash", checksumStr);

			// save to file
			string fileName_path = fileName;
			// When a save already exists, the new bytes go to ".temp", and File.Replace swaps them
			// in while keeping the old file as ".backup". The backup is deleted only after the
			// replace succeeds. A ".backup" left on disk is restored by LoadProfile.
			if(File.Exists(fileName_path)) {
				string tempFileName_path = fileName + ".temp";
				string backupFileName_path = fileName + ".backup";
				File.WriteAllBytes(tempFileName_path, serializedStuff);
				if(File.Exists(backupFileName_path)) {
					File.Delete(backupFileName_path);
				}
				File.Replace(tempFileName_path, fileName_path, backupFileName_path);
				File.Delete(backupFileName_path);
				_saveRequest = false;
			}
			else {
				// First save: written directly. _saveRequest is not cleared on this path, so
				// Update writes once more through the replace branch.
				File.WriteAllBytes(fileName, serializedStuff);
			}
			OnSave();
		} catch (Exception ex) {
			Debug.Log("Save save exception");
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Builds a 16-byte id from the 8 bytes of the current UTC time's binary form. Time bytes sit
	/// at even indices and random bytes from 0 to 255 at odd indices, so time byte 0 goes to index
	/// 0 and a random byte to index 1.
	/// </summary>
	public static byte[] CreateNetworkId() {
		byte[] currentTimeStr = BitConverter.GetBytes(DateTime.UtcNow.ToBinary());
		byte[] newId = new byte[currentTimeStr.Length * 2];
		for (int i = 0; i < currentTimeStr.Length; ++i) {
			newId[i * 2] = currentTimeStr[i];
			newId[i * 2 + 1] = (byte)Random.Range(0, 256);
		}
		return newId;
	}

	/// <summary>
	/// Brings a loaded or freshly built profile up to the current shape by replacing null
	/// collections and sub-objects with defaults and padding fixed-size lists. Each step checks
	/// before writing, so running it again on a complete profile changes nothing apart from the
	/// per-car model checks.
	/// </summary>
	void CheckOptionalFields() {
		foreach (var a in profile.Cars) {
			CarRating.CheckCarModel(a);
		}
		if (profile.ProgressEvents.Tutorial == null) {
			profile.ProgressEvents.Tutorial = new List<int>();
		}
		if (profile.ProgressEvents.LaunchPlayerReactions == null) {
			// Fills the reaction history with the worst reaction up to the history size, so later
			// averages start pessimistic and the list is full.
			profile.ProgressEvents.LaunchPlayerReactions = new List<double>(LaunchController.ReactionsHistorySize);
			while (profile.ProgressEvents.LaunchPlayerReactions.Count < LaunchController.ReactionsHistorySize) {
				profile.ProgressEvents.LaunchPlayerReactions.Add(LaunchController.WorstReaction);
			}
		}
		if (profile.ProgressEvents.DelayedEvents == null) {
			profile.ProgressEvents.DelayedEvents = new List<int>();
		}
		if (profile.CareerData.TimeStats == null) {
			profile.CareerData.TimeStats = new List<NetworkModel.TimeStat>();
		}
		if (profile.CareerData.AchievementData == null) {
			profile.CareerData.AchievementData = new NetworkModel.AchievementData();
		}
		if (profile.CareerData.AchievementData.Counters == null) {
			profile.CareerData.AchievementData.Counters = new Dictionary<string, double>();
		}
		if (profile.CareerData.DailyQuest == null) {
			profile.CareerData.DailyQuest = new NetworkModel.DailyQuestData(new Dictionary<string, double>(), new List<string>(), 0);
		}
		if (profile.CareerData.DailyQuest.GiveReward == null) {
			profile.CareerData.DailyQuest.GiveReward = new Dictionary<string, bool>();
		}
		if (profile.ProgressEvents.DailyRace == null) {
			profile.ProgressEvents.DailyRace = new NetworkModel.DailyRace(0, new List<NetworkModel.DailyRaceElement>());
		}
		if (profile.ProgressEvents.DailyRace.DailyBosses == null) {
			// When DailyBosses is added to an older save and the last daily race ended less than
			// 900 seconds (15 × 60) ago, the end time is reset to 0.
			if (Notifications.GetGlobalTime() < (profile.ProgressEvents.DailyRace.LastDailyRaceEnd + 15 * 60)) {
				profile.ProgressEvents.DailyRace.LastDailyRaceEnd = 0;
			}
			profile.ProgressEvents.DailyRace.DailyBosses = new Dictionary<int, long>();
		}
		if (profile.CareerData.StreetRaceStages == null) {
			profile.CareerData.StreetRaceStages = new Dictionary<string, int>();
		}
		if (profile.ProgressEvents.Undergrounds == null) {
			profile.ProgressEvents.Undergrounds = new NetworkModel.UndergroundInfo(3, Notifications.GetGlobalTime());
		}
		if (profile.Version.OnlineUid == null || profile.Version.OnlineUid.Length == 0) {
			profile.Version.OnlineUid = CreateNetworkId();
		}
		// StrId is derived from OnlineUid only when it was never set, so it stays tied to the id
		// created just above for new saves.
		if (!profile.Version.__isset.strId) {
			profile.Version.StrId = ObjectExtensions.CodeToHex(profile.Version.OnlineUid);
		}
		if (profile.ProgressEvents.OnlineLadder == null) {
			profile.ProgressEvents.OnlineLadder = new NetworkModel.OnlineLadder(0, 0);
		}
		// Pads the tutorial flags to 255 entries so indexes 0 to 254 are always valid.
		while (profile.ProgressEvents.Tutorial.Count < 255) {
			profile.ProgressEvents.Tutorial.Add(0);
		}
		if (profile.Blueprints == null) {
			profile.Blueprints = new List<NetworkModel.Blueprint>();
		}
		if (profile.UnlockedCars == null) {
			profile.UnlockedCars = new List<string>();
		}
		// Drops a selected ladder entry that has no player.
		if (profile.ProgressEvents.OnlineLadder.Selected != null) {
			if (profile.ProgressEvents.OnlineLadder.Selected.Player == null) {
				profile.ProgressEvents.OnlineLadder.Selected = null;
			}
		}
		if (profile.ProgressEvents.OnlineTimers == null) {
			profile.ProgressEvents.OnlineTimers = new Dictionary<int, NetworkModel.OnlineTimer>();
		}
		if (profile.ProgressEvents.Blackmarket == null) {
			profile.ProgressEvents.Blackmarket = new NetworkModel.BlackMarketInfo(0, 0, 0 , -1);
		}
		if (profile.ProgressEvents.DailyRace.UsedCars == null) {
			profile.ProgressEvents.DailyRace.UsedCars = new List<NetworkModel.DailyRaceUsedCar>();
		}
		// Marks the underground tutorial as passed for older saves that already have a tournament
		// win.
		if (!profile.ProgressEvents.UndergroundTutorPassed) {
			if (profile.Tournaments.Count > 0) {
				foreach (var item in profile.Tournaments) {
					if (item.Value.Wins > 0) {
						profile.ProgressEvents.UndergroundTutorPassed = true;
						break;
					}
				}
			}
		}
		if (profile.OfferData == null) {
			profile.OfferData = new Dictionary<string, NetworkModel.OfferData>();
		}

		// Reached through Instance, so it relies on instance already pointing at this object.
		var champion_result_info = Instance.profile.ProgressEvents.ChampResult;
		if (champion_result_info == null) {
			champion_result_info = new NetworkModel.ChampionshipResultInfo();
			champion_result_info.ChampID = new byte[0];
			Instance.profile.ProgressEvents.ChampResult = champion_result_info;
		}
		if (champion_result_info.ReceivedSilverParts == null) {
			champion_result_info.ReceivedSilverParts = new List<int>();
		}
		// The __isset flags come from the Thrift model and show whether the field was present in
		// the serialized data.
		if (!this.profile.__isset.analytics) {
			this.profile.Analytics = new com.selsario.analytics.AnalyticsStorage(new List<com.selsario.analytics.UserAction>());
			this.profile.Analytics.LastAction = null;
		}
		if (!_profile.Analytics.__isset.paymentBase) {
			_profile.Analytics.PaymentBase = new com.selsario.analytics.BasePaymentInfo(
				0, 
				0, 
				0,
				string.Empty,
				string.Empty,
				profile.ProgressEvents.PurchaseNumber,
				0.0,
				0
			);
		}
		// On first creation, ByClass records the best-rated owned car per car class. For example,
		// two Chapter1 cars rated 300 and 450 produce one Chapter1 entry with rating 450 and the
		// second car's model.
		if (!_profile.Analytics.__isset.extProfile) 
		{
			_profile.Analytics.ExtProfile = new com.selsario.analytics.ExtProfile(
				new List<com.selsario.analytics.ClassInfo>(),
				new com.selsario.analytics.Currency((int)this.fund.premium_ingame_part, (int)(this.fund.premium - this.fund.premium_ingame_part)),
				new com.selsario.analytics.Currency((int)this.fund.common_ingame_part, (int)(this.fund.common - this.fund.common_ingame_part)),
				new List<com.selsario.analytics.SpendInfo>(),
				new List<com.selsario.analytics.SpendInfo>()
			);
			if (profile.Cars.Count > 0)
			{
				var tmp_dict = new Dictionary<int, Tuple<int, string> >();
				for(int i = 0;i < profile.Cars.Count; ++i)
				{
					var car = profile.Cars[i];
					Tuple<int, string> cur_class = null;				
					var as_class =	InfoCarData.CarClassByName(car.Model);
					if (!tmp_dict.TryGetValue((int)as_class, out cur_class)) {
						cur_class = Tuple.Create((int)car.Rating, car.Model);
						tmp_dict[(int)as_class] = cur_class;
					} else {
						if (cur_class._1 < (int)car.Rating) {
							cur_class._1 = (int)car.Rating;
							cur_class._2 = car.Model;
						}
					}				
				}
				foreach(var cls in tmp_dict)
				{
					_profile.Analytics.ExtProfile.ByClass.Add(
						new com.selsario.analytics.ClassInfo(cls.Key, cls.Value._2, (int)cls.Value._1)
					);
				}
			}
		}
		if (_profile.ProgressEvents.VirtualGoods == null) {
			_profile.ProgressEvents.VirtualGoods = new Dictionary<string, NetworkModel.VirtualGood>();
		}
		if (this.profile.Account.Social == null) {
			this.profile.Account.Social = new Dictionary<string, NetworkModel.SocialData>();
		}
		// Runs the obsolete-currency conversion once per profile, marks it done and drops the
		// cached fund so the converted balances are read.
		if (_profile.Account.CurrencyConversion < 1) {
			ShopDescription.ConvertObsoleteCurrencies();
			_profile.Account.CurrencyConversion = 1;
			this.UpdateAndGetFund();
		}

		if (_profile.CareerData.CurrentChapter == null) {
			_profile.CareerData.CurrentChapter = new NetworkModel.CurrentChapter(1, new List<int>());
		}
		// Pads mode progress to 8 entries so each mode index up to 7 has a slot.
		while(_profile.CareerData.CurrentChapter.ModeProgress.Count < 8) {
			_profile.CareerData.CurrentChapter.ModeProgress.Add(0);
		}
		if (this.profile.ProgressEvents.CareerProCollectedRewards == null) {
			this.profile.ProgressEvents.CareerProCollectedRewards = new Dictionary<string, bool>();
		}
		if (profile.ServiceData == null) {
			profile.ServiceData = new NetworkModel.ServiceData();
		}
		if (profile.ServiceData.AdInfo == null) {
			profile.ServiceData.AdInfo = new NetworkModel.AdInfo();
		}
	}
	
	/// <summary>
	/// Maps a legacy profile onto the current model. Missing tournaments, progress events,
	/// boosters, info and device id get defaults, and a missing UniqSaveId becomes the current UTC
	/// time string. Throws ArgumentNullException on null input.
	/// </summary>
	public static NetworkModel.Profile ConvertProfile(NetworkModel.ProfileLegacy profileLegacy) {

		if (profileLegacy == null) {
			throw new ArgumentNullException(string.Empty, "Legacy profile is null");
		}
		var uniqSaveId = (profileLegacy.UniqSaveId == null) ? DateTime.UtcNow.ToString() : profileLegacy.UniqSaveId;

		var newProfile = new NetworkModel.Profile(
			new NetworkModel.ProfileVersion(saverVersion, uniqSaveId, false),
			profileLegacy.Account,
			profileLegacy.Cars,
			profileLegacy.CurrentCar,
			profileLegacy.Inventory,
			profileLegacy.Options,
			profileLegacy.Stats,
			profileLegacy.CareerData,
			profileLegacy.TimeStamp,
			profileLegacy.Tournaments != null ? profileLegacy.Tournaments : new Dictionary<string, NetworkModel.TournamentStats>(),
			profileLegacy.ProgressEvents != null ? profileLegacy.ProgressEvents : new NetworkModel.ProgressEvents(),
			profileLegacy.Boosters != null ? profileLegacy.Boosters : new List<NetworkModel.BoosterInfo>(),
			profileLegacy.Info != null ? profileLegacy.Info : new Dictionary<string, string>(),
			profileLegacy.DeviceId != null ? profileLegacy.DeviceId : DeviceId,
			profileLegacy.LangSelected);
		PostConvertChecks(newProfile);
		return newProfile;
	}

	/// <summary>
	/// Adjusts converted profiles. If the first ladder level is done and the upgrade-race tip was
	/// never shown, it grants three common Chapter1 cards (Tires, Induction, Engine). Any exception
	/// is logged and swallowed so conversion still completes.
	/// </summary>
	static void PostConvertChecks(NetworkModel.Profile profile) {
		try {
			if (!Career.TipWasShowedImpl(profile, MenuTips.TipType.UpgradeRace.ToString()) && LevelsSequence.LevelIsComplete(profile, "Ladder1_1")) {
				AddUpgradeCardImpl(profile, InfoCarData.CarClass.Chapter1, UpgradeData2.UpgradeCategory.Tires, UpgradeData2.UpgradeGrade.Common);
				AddUpgradeCardImpl(profile, InfoCarData.CarClass.Chapter1, UpgradeData2.UpgradeCategory.Induction, UpgradeData2.UpgradeGrade.Common);
				AddUpgradeCardImpl(profile, InfoCarData.CarClass.Chapter1, UpgradeData2.UpgradeCategory.Engine, UpgradeData2.UpgradeGrade.Common);
			}
			InfoCarData infoData = InfoCarData.instance;
			foreach (var a in profile.Cars) {
				var car = infoData.CarInfoByName(a.Model);
				if (car != null) {
					a.Upgrades.TurboCharged = GameAssetLoader.Instance.PelvaLixInfo(a.Model).isTC;
					// NitroSystem becomes true when at least one nitro upgrade card has a non-zero
					// grade; an empty list gives false.
					a.Upgrades.NitroSystem = !a.Upgrades.Nitro.TrueForAll(item => item.Grade == 0);
				}
			}
		} catch (Exception ex) {
			Debug.LogException(ex);
		}
	}

	/// <summary>
	/// Any failure, including a file that neither the current nor the legacy format can read, ends
	/// in the outer catch and creates a fresh profile.
	/// </summary>
	public void LoadProfile() {
		
		string path = fileName;
		if (!File.Exists(path)) {
			path = fileNameOldAndroid;
		}

		if (!File.Exists(path)) {
			Debug.Log("Create new save");
			CreateProfile();
		} else {
			try {
				string keyValueStorageSaveHash = null;
				try {
					keyValueStorageSaveHash = Soomla.KeyValueStorage.GetValue("savehash");
				} catch (Exception) {
				}

				string saveFile = path;

				string saveFileBackup = saveFile + ".backup";
				// A leftover backup wins over the main file, because it exists only when a save
				// did not reach its final delete.
				if (File.Exists(saveFileBackup)) {
					if (File.Exists(saveFile)) {
						File.Delete(saveFile);
					}
					File.Move(saveFileBackup, saveFile);
				}

				byte[] serializedProfile = File.ReadAllBytes(saveFile);
				try {
					profile = Thrift.Transport.TMemoryBuffer.DeSerialize<NetworkModel.Profile>(serializedProfile);
					// A save from a newer saver version is not loaded. A fresh in-memory profile
					// is used instead, and UnsupportedSave blocks every later write so the file
					// survives.
					if(profile.Version.SaverVersion > saverVersion) {
						SetUnsupportedSave();
						CreateProfile();
						return;
					}
				}
				catch (Exception ex) {
					Debug.LogException(ex);
					// we haven't got new profile, try old one
					NetworkModel.ProfileLegacy savedProfileLegacy = Thrift.Transport.TMemoryBuffer.DeSerialize<NetworkModel.ProfileLegacy>(serializedProfile);
					profile = ConvertProfile(savedProfileLegacy);
					WasConverted = true;
				}
				CheckOptionalFields();
				Tournament.RestoreBoosters();				
			} catch (Exception ex) {
				Debug.LogWarning("Save load exception " + ex);
				CreateProfile();
			}
		}
	}

	public struct RemovedCar {
		public string name;
		public int price;
	}

	/// <summary>
	/// Car models no longer offered, each with the refund amount that ProcessDeletedCars pays.
	/// </summary>
	static RemovedCar[] removedCars = new RemovedCar[] {
		new RemovedCar() { name = "agera", price = 1295 },
		new RemovedCar() { name = "ccx", price = 1095 },
		new RemovedCar() { name = "corvette_z06", price = 0 },
		new RemovedCar() { name = "saleen_s7", price = 1080 },
		new RemovedCar() { name = "tuatara", price = 1245 },
		new RemovedCar() { name = "xj220", price = 0 },
		new RemovedCar() { name = "zonda", price = 1215 },
	};

	List<RemovedCar> deletedCars = null;

	/// <summary>
	/// Removes each listed car the player owns and remembers it for refunding. If the current car
	/// was removed, the first remaining car becomes current, which assumes another car is left.
	/// </summary>
	void CheckDeletedCars() {
		deletedCars = null;
		for (int i = removedCars.Length - 1; i >= 0; --i) {
			var index = profile.Cars.FindIndex(c => (c.Model == removedCars[i].name));
			if (index >= 0) {
				if (deletedCars == null) {
					deletedCars = new List<RemovedCar>();
				}
				deletedCars.Add(removedCars[i]);
				profile.Cars.RemoveAt(index);
			}
		}
		if (deletedCars != null) {
			var index = profile.Cars.FindIndex(c => (c.Model == profile.CurrentCar));
			if (index == -1) {
				profile.CurrentCar = profile.Cars[0].Model;
			}
		}
	}

    /// <summary>
    /// Refunds the summed prices of removed cars once and shows a dialog, then forgets them and
    /// requests a save. For example, owning agera and zonda refunds 1295 + 1215 = 2510.
    /// </summary>
    public void ProcessDeletedCars() {
        if (deletedCars != null) {
            int sum = 0;
            foreach (var item in deletedCars) {
                sum += item.price;
                Debug.LogWarning(string.Format("Car {0} was removed and refunded {1}", item.name, item.price));
            }
            Money.AddIt(new Money(0, sum));
            var screen = ScreenController.instance.PushScreen<CongratDialog>(true, true);
            screen.title.text = "Refund";
            screen.label.text = string.Format(LocaleContainer.Process("We apology, but class E cars are not available any longer. {0} gold coins was refunded."), sum);
            deletedCars = null;
            instance.SaveProfile();
        }
    }

	/// <summary>
	/// Copies stored options into the live fields through their setters, so the sound and vibration
	/// side effects run, and then reapplies settings.
	/// </summary>
	public void LoadOptions() {
		musicEnabled = profile.Options.MusicEnabled;
		soundEnabled = profile.Options.SoundEnabled;
		metric = profile.Options.Metric;
		vibraEnabled = profile.Options.VibrationEnabled;
		Apply();
	}

	/// <summary>
	/// Writes immediately through _SaveProfile, ignoring both the pending-request flag and
	/// DisableSaving.
	/// </summary>
	public void ClearProfile() {
		CreateProfile();
		Apply();

		_SaveProfile();
	}

	/// <summary>
	/// Installs a profile from elsewhere. Order matters: LastGlobalTime is captured before
	/// assignment and passed to the notification reset, the car cache is cleared before optional
	/// fields are filled, and options are loaded last. The result is then written immediately.
	/// </summary>
	public void SetProfile(NetworkModel.Profile newProfile, bool wasConverted) {

		Tournament.ResetData();
		Instance.SharedData.Clean();
		WasConverted = wasConverted;

		LastGlobalTime = newProfile.ProgressEvents.GlobalElapsed;
		profile = newProfile;
		CheckDeletedCars();
		
		Notifications.OnResetGlobal(LastGlobalTime);
		_currentCar = null;
		CheckOptionalFields();
		Notifications.OnAfterResetGlobal();
		LoadOptions();
		OnProfileChanged();
		_SaveProfile();
	}

	public NetworkModel.Car CreateCarNetworkModel(string carName, int paintId) {

		var _dragTimes = new List<NetworkModel.DragTime>();

		// One drag-time entry per race distance length.
		for (int i = 0; i < Opponents.Distance.Lengths.Length; ++i) {
			_dragTimes.Add(CarRating.CreateDragTime());
		}

		NetworkModel.Car new_car_model = new NetworkModel.Car(
			carName,
			paintId,
			new NetworkModel.Upgrades(new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>(),
			new List<NetworkModel.UpgradeCard>()),
			_dragTimes,
			0);
		// The car starts with seven empty upgrade lists and rating 0.
		new_car_model.Upgrades.TurboCharged = GameAssetLoader.Instance.PelvaLixInfo(carName).isTC;
		return new_car_model;
	}
	
	/// <summary>
	/// Purges Soomla key-value storage, which also removes the stored save hash, and then builds a
	/// default profile with one car. It is assigned to _profile directly, bypassing the setter's
	/// session count, and the caller is left to save it.
	/// </summary>
	public void CreateProfile() {
		Soomla.KeyValueStorage.Purge();


		var result_profile = new NetworkModel.Profile();

		result_profile.Version = new NetworkModel.ProfileVersion(saverVersion, DateTime.UtcNow.ToString(), false);

		result_profile.Account = new NetworkModel.Account("new player");
		result_profile.CurrentCar = "ford_focus_rs";
		result_profile.Cars = new List<NetworkModel.Car>(){
			CreateCarNetworkModel(result_profile.CurrentCar, 1)
		};
		result_profile.Options = new NetworkModel.Options(true, true, false);
		result_profile.Options.VibrationEnabled = true;
		result_profile.Stats = new Dictionary<string, NetworkModel.LevelStats>();

		result_profile.Inventory = new NetworkModel.Inventory(
			new Dictionary<string, List<NetworkModel.UpgradeCard>>(),
			(int)InfoCarData.instance.gasData.baseGasAmount);
		result_profile.CareerData = new NetworkModel.CareerData(new List<string>(), 0);
		result_profile.Info = new Dictionary<string, string>();
		result_profile.Tournaments = new Dictionary<string, NetworkModel.TournamentStats>();
		result_profile.ProgressEvents = new NetworkModel.ProgressEvents();
		result_profile.Boosters = new List<NetworkModel.BoosterInfo>();
		result_profile.Info = new Dictionary<string, string>();
		result_profile.DeviceId = DeviceId;
		_profile = result_profile;
		SetTimeStamp();
		CheckOptionalFields();
		profile.ProgressEvents.GlobalElapsed = Notifications.GetGlobalTime();

	}

	/// <summary>
	/// Clears the cached current car and, when a car name is set in the inspector, forces it as
	/// current. It then pushes the sound volume (1 or 0) to PlayerPrefs and NGUI and rebuilds both
	/// card caches.
	/// </summary>
	public void Apply() {
		_currentCar = null;
		if (playerCar != null && playerCar.Length > 0) {
			profile.CurrentCar = playerCar;
		}

		float volumeLevel = soundEnabled ? 1f : 0;
		PlayerPrefs.SetFloat("Sound", volumeLevel);
		NGUITools.soundVolume = volumeLevel;

		RebuildCacheUpgradeCards();
		RebuildCachePremiumUpgradeCards();
	}

    /// <summary>
    /// Does nothing if the car is already owned. Otherwise it builds the car, fills upgrades to the
    /// requested grade, adds it to the profile and starts a rating update; it does not request a
    /// save.
    /// </summary>
    public void AddCar(string carName, int paintId, UpgradeData2.UpgradeGrade installUpgrades = UpgradeData2.UpgradeGrade.Nothing, bool raceMod = false) {
        if (!HasCar(carName)) {
            if (raceMod) {
                CarBlueprints.FillAllBlueprintParts(carName);
            }
			var new_car = CreateCarNetworkModel(carName, paintId);
            UpgradeData2.UpgradeList upgradeList = new UpgradeData2.UpgradeList(new_car.Upgrades);
			upgradeList.Fill(installUpgrades);
			upgradeList.raceMod = raceMod;
			new_car.Upgrades = upgradeList.ToNetworkModel();

			profile.Cars.Add(new_car);
			UpdateRating(new_car, Settings.TimeType.Basic, -1, true, 0.02f);
            OnAddCar(carName);
        }
    }

    /// <summary>
    /// Ignored for unowned cars or cars already converted to race mode. After conversion, drag
    /// times for each time type below Last are zeroed. A TypeTime list of length 2 has indices 0
    /// and 1 zeroed, and 2 and 3 appended as 0, giving four zeros.
    /// </summary>
    public void UpgradeCarToRace(string carName, int paintId) {
        NetworkModel.Car car = GetMyCar(carName);
        if ((car == null) || (car.Upgrades.RaceMod)) {
            return;
        }

        CarBlueprints.FillAllBlueprintParts(carName);
        UpgradeData2.Convert2Race(car.Upgrades);
        car.PaintId = paintId;
        for (int i = 0; i < (int)Settings.TimeType.Last; ++i) {
            foreach (var time in car.DragTimes) {
                if (time.TypeTime.Count == i) {
                    time.TypeTime.Add(0);
                } else {
                    time.TypeTime[i] = 0;
                }
            }
        }

        profile.CurrentCar = carName;

        // currentCar is refreshed from the new CurrentCar, so this rates the upgraded car.
        UpdateRating(currentCar, Settings.TimeType.Basic, -1, true, 0.02f);
        if (OnUpgradeCarToRace != null) {
            OnUpgradeCarToRace(carName);
        }
    }

    public bool HasCar(string carName) {
        return GetMyCar(carName) != null;
    }

	/// <summary>
	/// Converts the class to a name with CarClassToClassName and checks whether a car of that name
	/// is owned; HasCarClass instead matches any owned car whose class is carClass.
	/// </summary>
	public bool HasCar(InfoCarData.CarClass carClass) {
		return HasCar(InfoCarData.CarClassToClassName(carClass));
	}

	public bool HasCarClass(InfoCarData.CarClass carClass) {

		return profile.Cars.Find(a => (InfoCarData.CarClassByName(a.Model) == carClass)) != null;
	}

	public NetworkModel.Car GetMyCar(string carName) {
		return profile.Cars.Find(a => (a.Model == carName));
	}

	public NetworkModel.Upgrades GetCarUpgrades(string carName) {
		var model = profile.Cars.Find(a => (a.Model == carName));
		// Returns a new empty Upgrades object for unowned cars, so callers get a non-null value.
		return (model == null) ? new NetworkModel.Upgrades() : model.Upgrades;
	}

	/// <summary>
	/// Premium grades go to the shared premium list. Other grades go to the per-class inventory,
	/// followed by a save request and a cache rebuild.
	/// </summary>
	public void AddUpgradeCard(InfoCarData.CarClass carClass, UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade upgradeGrade) {
		if (UpgradeData2.IsPremiumGrade(upgradeGrade)) {
			AddPremiumUpgradeCard(upgradeCategory, upgradeGrade);
			return;
		}
		AddUpgradeCardImpl(profile, carClass, upgradeCategory, upgradeGrade);
		SaveProfile();
		RebuildCacheUpgradeCards();
	}

	public static void AddUpgradeCardImpl(NetworkModel.Profile profile, InfoCarData.CarClass carClass, UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade upgradeGrade) {
		var cardsByClass = profile.Inventory.UpgradeCardsByClass;
		String classKey = carClass.ToString();
		// Creates the class list on its first card. The key is the enum name, the same key
		// RebuildCacheUpgradeCards uses.
		if (!cardsByClass.ContainsKey(classKey)) {
			cardsByClass.Add(classKey, new List<NetworkModel.UpgradeCard>());
		}
		cardsByClass[classKey].Add(new NetworkModel.UpgradeCard((int)upgradeCategory, (int)upgradeGrade));
	}

	/// <summary>
	/// Removes the first card matching category and grade. It returns false, with no save and no
	/// cache change, when the class has no list or no matching card.
	/// </summary>
	public bool SpendUpgradeCard(InfoCarData.CarClass carClass, UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade upgradeGrade) {
		if (UpgradeData2.IsPremiumGrade(upgradeGrade)) {
			return SpendPremiumUpgradeCard(upgradeCategory, upgradeGrade);
		}

		var cardsByClass = profile.Inventory.UpgradeCardsByClass;
		String classKey = carClass.ToString();
		if (cardsByClass.ContainsKey(classKey)) {
			int index = cardsByClass[classKey].FindIndex(card => ((card.Category == (int)upgradeCategory) && (card.Grade == (int)upgradeGrade)));
			if (index >= 0) {
				cardsByClass[classKey].RemoveAt(index);
				SaveProfile();
				RebuildCacheUpgradeCards();
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Pre-fills every class, category and grade from Common up to Last with zero, so lookups for
	/// any valid combination find a count. Inventory cards are then counted, skipping grades
	/// outside the range between Nothing and Last.
	/// </summary>
	private void RebuildCacheUpgradeCards() {
		upgradeCards = new Dictionary<string, Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>>>();
		var carClasses = Enum.GetNames(typeof(InfoCarData.CarClass));
		foreach (var iter in carClasses) {
			upgradeCards.Add(iter, new Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>>());
			for (UpgradeData2.UpgradeCategory category = UpgradeData2.UpgradeCategory.Engine; category < UpgradeData2.UpgradeCategory.Last; ++category) {
				upgradeCards[iter].Add(category, new Dictionary<UpgradeData2.UpgradeGrade, int>());
				for (UpgradeData2.UpgradeGrade grade = UpgradeData2.UpgradeGrade.Common; grade < UpgradeData2.UpgradeGrade.Last; ++grade) {
					upgradeCards[iter][category].Add(grade, 0);
				}
			}
		}
		foreach (var carClass in upgradeCards.Keys) {
			if (profile.Inventory.UpgradeCardsByClass.ContainsKey(carClass)) {
				var cards = profile.Inventory.UpgradeCardsByClass[carClass];
				var itemsCount = cards.Count;
				for (int i = 0; i < itemsCount; ++i) {
					var card = cards[i];
					UpgradeData2.UpgradeCategory category = (UpgradeData2.UpgradeCategory)card.Category;
					UpgradeData2.UpgradeGrade grade = (UpgradeData2.UpgradeGrade)card.Grade;
					if ((UpgradeData2.UpgradeGrade.Nothing < grade) && (grade < UpgradeData2.UpgradeGrade.Last)) {
						upgradeCards[carClass][category][grade]++;
					}
				}
			}
		}
	}

	public Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>> GetFreeUpgradeCardsByClass(string carClass) {
		if (upgradeCards == null) {
			RebuildCacheUpgradeCards();
		}
		// Returns null for a class name that is not a CarClass enum name.
		return (upgradeCards.ContainsKey(carClass) ? upgradeCards[carClass] : null);
	}

	public void SetupUpgrades(string carName, UpgradeData2.UpgradeList upgradeList, Settings.TimeType ttype) {
		// Expects the car to be owned. The upgrade list replaces the stored upgrades entirely.
		var carModel = profile.Cars.Find(a => (a.Model == carName));
		carModel.Upgrades = upgradeList.ToNetworkModel();
		SaveProfile();
		UpdateRating(carModel, ttype, -1, true, 0.02f);
	}

	/// <summary>
	/// Runs the rating coroutine on this object and lets the caller yield until it finishes.
	/// UpdateRating runs it on the CarRating component without waiting.
	/// </summary>
	public IEnumerator UpdateRatingRoutine(NetworkModel.Car carModel, Settings.TimeType ttype, float forcedRaiting = -1, bool showPopup = true, float processingTime = 0.02f) {
		yield return StartCoroutine(carRating.UpdateRatingAsync(carModel, ttype, forcedRaiting, showPopup, processingTime));
	}

	public void UpdateRating(NetworkModel.Car carModel, Settings.TimeType ttype, float forcedRaiting = -1, bool showPopup = true, float processingTime = 0.02f) {
		carRating.StartCoroutine(carRating.UpdateRatingAsync(carModel, ttype, forcedRaiting, showPopup, processingTime));
	}

	#region Premium Upgrade Cards

	public void AddPremiumUpgradeCard(UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade grade) {
		if (!UpgradeData2.IsPremiumGrade(grade)) {
			Debug.LogError(string.Format("current grade  {0}  is not Premium grade!", grade));
			return;
		}
		AddPremiumUpgradeCardImpl(profile, upgradeCategory, grade);
		SaveProfile();
		RebuildCachePremiumUpgradeCards();
	}

	/// <summary>
	/// Static so it can work on a profile that is not yet installed. Premium cards have no car
	/// class.
	/// </summary>
	public static void AddPremiumUpgradeCardImpl(NetworkModel.Profile profile, UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade upgradeGrade) {
		int cat = (int)upgradeCategory;
		int grd = (int)upgradeGrade;

		profile.Inventory.PremiumCards.Add(
			new NetworkModel.UpgradeCard(cat, grd)
		);
	}

	public bool SpendPremiumUpgradeCard(UpgradeData2.UpgradeCategory upgradeCategory, UpgradeData2.UpgradeGrade upgradeGrade) {
		var cardsByClass = profile.Inventory.PremiumCards;
		int index = cardsByClass.FindIndex(card => ((card.Category == (int)upgradeCategory) && (card.Grade == (int)upgradeGrade)));
		if (index >= 0) {
			cardsByClass.RemoveAt(index);
			SaveProfile();
			RebuildCachePremiumUpgradeCards();
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike the free-card cache, only grades actually present get a key. For example, two Engine
	/// cards of one grade give a count of 2, and a category with no cards maps to an empty
	/// dictionary.
	/// </summary>
	private void RebuildCachePremiumUpgradeCards() {
		if (profile.Inventory.PremiumCards == null) {
			profile.Inventory.PremiumCards = new List<NetworkModel.UpgradeCard>();
		}
		premiumCards = new Dictionary<UpgradeData2.UpgradeCategory, Dictionary<UpgradeData2.UpgradeGrade, int>>();
		for (UpgradeData2.UpgradeCategory category = UpgradeData2.UpgradeCategory.Engine; category < UpgradeData2.UpgradeCategory.Last; ++category) {
			premiumCards.Add(category, new Dictionary<UpgradeData2.UpgradeGrade, int>());


			foreach (var pCard in profile.Inventory.PremiumCards) {
				if (pCard.Category != (int)category) continue;
				var grade = (UpgradeData2.UpgradeGrade)pCard.Grade;
				if (!premiumCards[category].ContainsKey(grade)) {
					premiumCards[category].Add(grade, 0);
				}
				premiumCards[category][grade]++;
			}
		}
	}

	#endregion

	/// <summary>
	/// Clears per-scene caches on each level load.
	/// </summary>
	void OnLevelWasLoaded() {
		CarVisualSettings.CleanupSettingsCache();
		GasData.ResetGasSpendedState();
	}

	/// <summary>
	/// Only the live singleton clears the reference and marks exiting, so destroying a duplicate
	/// does not affect the others.
	/// </summary>
	void OnDestroy() {
		if (this == instance) {
			instance = null;
			_exiting = true;
		}
	}

	/// <summary>
	/// Never creates an instance, unlike Instance.
	/// </summary>
	public static Settings WeakInstance
	{
		get {
			if (_exiting) return null;
			return instance;
		}
	}

	/// <summary>
	/// Lazily creates a Settings object in play mode when none exists. Its Awake runs during
	/// AddComponent, and the options are then loaded from the profile.
	/// </summary>
	public static Settings Instance {
		get {
			if (_exiting) return null;
			if (instance) return instance;

			if (Application.isPlaying) {
				GameObject go = new GameObject("Settings");
				instance = go.AddComponent<Settings>();
				DontDestroyOnLoad(go);
				instance.LoadOptions();
			}

			return instance;
		}
	}

	public static bool SplitScreen {
		// False when there is no instance or no LevelData, instead of throwing.
		get { return instance && instance.levelData && instance.levelData.SplitScreen; }
	}

	public static bool TvVersion {
		get { return instance && instance.tvVersion; }
	}

	public bool IsDoubleDrop() {
		// ddrop is fetched in Awake, so this is valid only after initialization.
		return Notifications.ExtNotificationsEnabled && ddrop.value > 0;
	}

	public bool IsDailyRaceActive() {
		return profile.ProgressEvents.DailyRace.Elements.Count > 0;
	}

	public void OnBossWin() {
		// Records the current global time against the current chapter, overwriting any earlier win
		// for that chapter.
		profile.ProgressEvents.DailyRace.DailyBosses[Career.currentChapter] = Notifications.GetGlobalTime();
	}

	/// <summary>
	/// Accepts certificates that pass normal validation. Otherwise it accepts only a certificate
	/// equal to the one built from publicKey.
	/// </summary>
	private bool AcceptSert(System.Object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors) {
		if (sslPolicyErrors == SslPolicyErrors.None) return true;
		return trustedCertificate.Equals(certificate);
	}

	void OnApplicationPause(bool paused) {
		// The callback is removed while paused and added again on resume.
		SetCertValidationState(!paused);
	}

	/// <summary>
	/// Static initializers run in textual order, so this string is set before trustedCertificate
	/// below is built from it.
	/// </summary>
	private readonly static string publicKey =
		"MIIExDCCA6ygAwIBAgIJAKteumC4W6D7MA0GCSqGSIb3DQEBBQUAMIGcMQswCQYD" +
		"VQQGEwJFRTEOMAwGA1UECBMFSGFyanUxEDAOBgNVBAcTB1RhbGxpbm4xGDAWBgNV" +
		"BAoTD0NyZWF0aXZlIE1vYmlsZTElMCMGA1UEAxMcbGl2ZS1zdG9yaWVzLm5pdHJv" +
		"bmF0aW9uLmNvbTEqMCgGCSqGSIb3DQEJARYbc3VwcG9ydEBjcmVhdGl2ZS1tb2Jp" +
		"bGUuY29tMB4XDTE1MTAyMzA3NDAxNFoXDTIwMTAyMTA3NDAxNFowgZwxCzAJBgNV" +
		"BAYTAkVFMQ4wDAYDVQQIEwVIYXJqdTEQMA4GA1UEBxMHVGFsbGlubjEYMBYGA1UE" +
		"ChMPQ3JlYXRpdmUgTW9iaWxlMSUwIwYDVQQDExxsaXZlLXN0b3JpZXMubml0cm9u" +
		"YXRpb24uY29tMSowKAYJKoZIhvcNAQkBFhtzdXBwb3J0QGNyZWF0aXZlLW1vYmls" +
		"ZS5jb20wggEiMA0GCSqGSIb3DQEBAQUAA4IBDwAwggEKAoIBAQDKn0+aI5YTzzvx" +
		"PEk1eDDdpF0ItaWv4vftCiZh2Om15AQtiYY3IFSShK5TmOhCdOx0Cfh2Ym6jTjrS" +
		"yCUXlLsxF/r6ok7dnSyfC/R1ePrqi5Gf056b/2C0xFLknqC2BGY+ahE3+kqwFJWw" +
		"/NAUVCZtXeyp5hBzdhvhlNJnyVO0q4Qe3HfT5bsJE14HzVJLUfkk/Hsy7AJp+IiY" +
		"xHFFZlRAVC53pIqPgC8oMyfjVvBRpLDHtqouDFSsq4n5bVN0pmzC8P4OZ5AnvAoV" +
		"2Wo4PL34Tqo5wKZK8/KcI8OhrRoWnEzVmY38FU8S3K709YbXMKCRkEEWiBoODi8P" +
		"Pbh8/AalAgMBAAGjggEFMIIBATAdBgNVHQ4EFgQUJkYi7qarMY4gwRNdz6bwDxDA" +
		"el0wgdEGA1UdIwSByTCBxoAUJkYi7qarMY4gwRNdz6bwDxDAel2hgaKkgZ8wgZwx" +
		"CzAJBgNVBAYTAkVFMQ4wDAYDVQQIEwVIYXJqdTEQMA4GA1UEBxMHVGFsbGlubjEY" +
		"MBYGA1UEChMPQ3JlYXRpdmUgTW9iaWxlMSUwIwYDVQQDExxsaXZlLXN0b3JpZXMu" +
		"bml0cm9uYXRpb24uY29tMSowKAYJKoZIhvcNAQkBFhtzdXBwb3J0QGNyZWF0aXZl" +
		"LW1vYmlsZS5jb22CCQCrXrpguFug+zAMBgNVHRMEBTADAQH/MA0GCSqGSIb3DQEB" +
		"BQUAA4IBAQAHiYCHPvyop8VsnrgGfXXgD8PuYD9Xz0uryi+nZUDV6+cCMR+msKyL" +
		"AAvUUCtn0ofC0zEQ+E1m98w4CSn0kVnUzXUE9ra9vFxEUJNQjVPb7WE3ZDwN2O2e" +
		"SBGD9xsRHsLqaG/U68X/IZTaBnhgh92Vg+1F4N+u2bTTE8LyMA3XTovMAiNEwK6A" +
		"pLe8mPMKepxhU29rwSijMjE5AkxLI3xXi9VWY700N9Z+N2B3xnaZVkFA9Dgcql7C" +
		"6Fs7Yw5xWJ1QwfYi0MthN2jnrno2IhJdmnTqj0NqN5qc/VQ8WX1AvBiWXT7McPo1" +
		"qnfRcF+IjTYSvxR3y8Ns4+R+UpXcmY6l";

	/// <summary>
	/// The bought part of each currency is the total minus the in-game part. For example, common
	/// 500 with an in-game part of 200 gives 300 bought.
	/// </summary>
	public NetworkModel.GoogleSave CreateNetworkSave() {
		var r = new NetworkModel.GoogleSave(
			DeviceId.ToString(), 
			fund.common_ingame_part,
			fund.premium_ingame_part,
			profile);
		r.CommonMoney_bought = fund.common - fund.common_ingame_part;
		r.PremiumMoney_bought = fund.premium - fund.premium_ingame_part;
		return r;
	}

	static X509Certificate2 trustedCertificate = new X509Certificate2(Convert.FromBase64String(publicKey));

	/// <summary>
	/// Per-session object store keyed by name. Push overwrites an existing entry, and Pop removes
	/// the entry as it reads it.
	/// </summary>
	public class LevelSharedData {
		Dictionary<string, System.Object> _data = new Dictionary<string, System.Object>();

		public LevelSharedData() {
		}

		public bool Contains(string name) {
			return _data.ContainsKey(name);
		}

		public T Pop<T>(string name) {
			System.Object result = null;
			if (_data.TryGetValue(name, out result)) {
				_data.Remove(name);
			}
			// When the name is missing, nothing is removed and the null result is cast to T.
			return (T)result;
		}

		public void Push<T>(string name, T obj) {
			if (_data.ContainsKey(name)) {
				_data[name] = obj;
			} else {
				_data.Add(name, obj);
			}
		}

		public void Clean() {
			_data.Clear();
		}
	}

	/// <summary>
	/// UpgradeCarToRace loops over the values before Last as drag-time type indices 0 to 3; the
	/// values after Last fall outside that loop.
	/// </summary>
	public enum TimeType {
		Basic,
		BoostFuel,
		BoostNitro,
		BoostFuelNitro,
		Last,
		Half,
		Quart,
		Full,
		Q1,
		Q2
	}
}
