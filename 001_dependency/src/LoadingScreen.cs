/*
 * LoadingMessage shows a static message on the active screen, and LoadingScreen runs scene
 * transitions. StartLoading(sceneName, screenName) queues a scene and spawns the screen prefab,
 * whose Start coroutine takes each queued name, passes through the "Loading" scene while freeing
 * unused assets, and then loads the target with activation held back. While it loads, comic
 * phrases are stepped through with the next button or custom comics prefabs, and GoToRace releases
 * activation. OnLevelWasLoaded schedules _DestroyImpl, which clears loadingInProgress so the
 * coroutine can take the next queued name. The screen is destroyed and onLoadFinish fired only
 * once the queue is empty.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class LoadingMessage : IScreen
{
    public UILabel message;
    public GameObject messageRoot;
    /// <summary>
    /// Static, so a message pushed while no screen is active waits for the next Activate.
    /// </summary>
    static string loadingMessage;
    static bool persistant;
    static LoadingMessage current;

    public static void PushMessage(string message, bool persistant = false)
    {
        loadingMessage = message;
        LoadingMessage.persistant = persistant;
        // With no active screen the message is only stored.
        if (current)
        {
            current.SetMessage();
        }
    }

    public override void Activate()
    {
        current = this;
        SetMessage();
    }

    public override void OnDeactivate()
    {
        // Only the instance that registered itself clears the slot, so an older screen
        // deactivating does not unregister a newer active one.
        if (current == this)
        {
            current = null;
        }
    }

    public void SetMessage()
    {
        if (loadingMessage != null && loadingMessage.Length > 0)
        {
            message.text = loadingMessage;
            messageRoot.SetActive(true);

            // A non-persistent message is shown once and then dropped; a persistent one is shown
            // again by each later Activate.
            if (!persistant)
            {
                loadingMessage = null;
            }
        }
    }
}

public class LoadingScreen : MonoBehaviour {

    [System.NonSerialized]
    public bool showAdsBanner = true;

    [System.NonSerialized]
    private string sceneName;

    [System.NonSerialized]
    public string chapterName;
    [System.NonSerialized]
    public string raceName;
    [System.NonSerialized]
    public LevelData.Comics comics;

    [SerializeField]
    TextAsset dialogsCSVAsset;

    [System.Serializable]
    public class PersonData
    {
        public LevelData.Comics.PersonList person;
        public string personTexture;
        public string name;
        public string nameTexture;
        public Color bkgColor;
        public Color partsColor;

        public string personTexturePath {
            get {
                return "LoadingTextures/" + personTexture;
            }
        }

        public string nameTexturePath {
            get {
                return "LoadingTextures/" + nameTexture;
            }
        }

    }

    [System.Serializable]
    public class StyleData
    {
        public LevelData.Style style;
        public string bkgTexture;

        public string bkgTexturePath {
            get {
                return "LoadingTextures/" + bkgTexture;
            }
        }
    }

    /// <summary>
    /// Ties a person to an event that must be set before LoadSpeach may pick that person.
    /// </summary>
    [System.Serializable]
    public class SpeachFilter
    {
        public LevelData.Comics.PersonList person;
        public GameEvents.Event requiredEvt;
    }

    [SerializeField]
    List<SpeachFilter> dialogsFilter = new List<SpeachFilter>();

    public List<PersonData> personSettings = new List<PersonData>();
    public List<StyleData> styleSettings = new List<StyleData>();
    public List<UIWidget> parts = new List<UIWidget>();

    public UITexture personTex;
    public UITexture nameTex;
    public UILabel nameLabel;
    public UITexture bkgTex;
    public UILabel textLabel;
    public UILabel chapterLabel;
    public UILabel raceLabel;
    public UIButton nextBtn;
    public UIButton raceBtn;
    public UIWidget loading;

    public string buttonTextForRace = "RACE";
    public string buttonTextForGarage = "NEXT";
    public string raceBtnText {
        get {
            // The Garage scene gets buttonTextForGarage; every other scene gets buttonTextForRace.
            return sceneName == "Garage" ? buttonTextForGarage : buttonTextForRace;
        }
    }

    public PostProcessor postProcessor;

    public GameObject scene;

    public bool isDefault;

    /// <summary>
    /// Textures loaded for this screen, released in _DestroyImpl once the queue is empty.
    /// </summary>
    HashSet<Texture> loadedAssets = new HashSet<Texture>();

    /// <summary>
    /// Starts at -1 so the first NextPhrase shows phrase 0.
    /// </summary>
    int phraseIdx = -1;

    bool screnShoter;

    AsyncOperation loadOperation;
    bool levelLoaded = false;
    bool levelInited = false;

    /// <summary>
    /// Frame at which the current load began, read by LoadingPermitted.
    /// </summary>
    static int loadStartAt = 0;
    public static bool loadingInProgress {get; private set;}

    public static bool LoadingPermitted(string request)
    {
        // Refuses only while a load is running and fewer than 100 frames have passed since it
        // began: with loadStartAt at 500, a request at frame 550 is refused and one at frame 600
        // is allowed.
        if (loadingInProgress && Time.frameCount < loadStartAt + 100) // 100 frame is quite enought for loading scene
        {
            Debug.LogError(string.Format("Invalid loading request {0} - loading in progress", request)); 
            return false;
        }
        return true;
    }

    static void StartLoading()
    {
        loadingInProgress = true;
        loadStartAt = Time.frameCount;
        ShopDescription.ClearListeners();
    }

    public delegate void OnLoadFinish();
    public static OnLoadFinish onLoadFinish;

    public static Queue<string> loadingQueue = new Queue<string>();

    public static void StartLoading(string sceneName, string screenName)
    {
        loadingQueue.Enqueue(sceneName);
        // A screen is instantiated only when nothing is loading and this name is the only one
        // queued; otherwise the running screen's Start loop dequeues it after the current load.
        if (!loadingInProgress && loadingQueue.Count < 2)
        {
            GameObject loading = (GameObject)Instantiate(ScreenController.Resources_Load(screenName));
            DontDestroyOnLoad(loading);
            loading.SetActive(true);
        }
    }

    static bool firstLaunch = true;

    public void StartScreenShoots(){
        screnShoter = true;
    }

    // Use this for initialization
    IEnumerator Start ()
    {
        if (!LoadingPermitted("LoadingScreen Start"))
        {
            yield break;
        }

        // Each pass loads one queued scene and ends by waiting until _DestroyImpl clears
        // loadingInProgress.
        while (loadingQueue.Count > 0)
        {
            sceneName = loadingQueue.Dequeue();
            StartLoading();

            // Screenshot mode only shows the dialog and stops without loading anything.
            if (screnShoter)
            {
                StartDialog();
                yield break;
            } 

            DontDestroyOnLoad(gameObject);


            string activeScene = SceneManager.GetActiveScene().name;
            // Leaving any scene other than Start or download first goes through the "Loading"
            // scene and an asset unload, so the old scene is released before the target loads.
            if (activeScene != "Start" && activeScene != "download")
            {
                InfoEvents.LevelLoadStart(sceneName);
                InfoCarData.instance.carThumbnails.OnLevelUnload ();

                SloMoManager.ResetAll ();
                SloMoManager.ForceDeactivate (true);
                if (ScreenController.instance)
                    ScreenController.instance.gameObject.SetActive(false);

                if (scene)
                {
                    {
                        Camera.main.enabled = false;
                        // The scene object is detached and kept across loads so it stays visible
                        // through both scene changes; OnDestroy removes it.
                        scene.transform.parent = null;
                        scene.SetActive(true);
                        DontDestroyOnLoad(scene);

                        CheckPostProcessor();
                    }
                }

                if (showAdsBanner)
                    AdBannerManager.Show();

                if (!isDefault) StartDialog();
                if (loading) loading.gameObject.SetActive(true);

                //try to relief memory overflow
                Debug.Log("(before loading scene)Profiler.usedHeapSize = " + Profiler.usedHeapSize);
                // Loading "Loading" replaces the current scene; DoCheck restarts the operation if
                // its progress stalls.
                var unloadMenu = StartCheck(() => SceneManager.LoadSceneAsync("Loading"));
                while (!unloadMenu.isDone)
                {
                    DoCheck(ref unloadMenu);
                    CheckPostProcessor();
                    yield return null;
                    CheckPostProcessor();
                }

                // wait to free shared static audio
                yield return StartCoroutine(UnscaledWait(0.1f));

                if (firstLaunch)
                {
                    firstLaunch = false;
                }

                Debug.Log("(loading scene)Profiler.usedHeapSize = " + Profiler.usedHeapSize);
                var unloadResources = StartCheck(() => Resources.UnloadUnusedAssets());
                PackedAssetsHandler.ForceUnload();
                while (!unloadResources.isDone)
                {
                    DoCheck(ref unloadResources);
                    yield return null;
                }

                // wait to free static resources
                yield return StartCoroutine(UnscaledWait(0.1f));
                Debug.Log("(after unloading resources)Profiler.usedHeapSize = " + Profiler.usedHeapSize);
            }
            else
            {
                if (!isDefault) StartDialog();
            }

            // Frames to wait after the target scene is active before destroying the screen: 0 for
            // Garage, 3 for Start and 10 for any other scene.
            framesBeforeDestroy = sceneName == "Garage" ? 0 : (sceneName == "Start" ? 3 : 10);

            levelLoaded = levelInited = false; // use first and second values ONCE - BUG FIX 6645
            loadOperation = StartCheck(() => SceneManager.LoadSceneAsync(sceneName));
            // With activation held back, Unity stops progress at 0.9, which is why that value
            // counts as loaded; the scene becomes active only when GoToRace sets this flag to
            // true.
            loadOperation.allowSceneActivation = false;
            while (!levelLoaded)
            {
                DoCheck(ref loadOperation);
                levelLoaded = (loadOperation.progress >= 0.9f);
                yield return null;
            }
            InfoEvents.LevelLoadEnd();
            Debug.Log("(after load new scene)Profiler.usedHeapSize = " + Profiler.usedHeapSize);

            // _DestroyImpl clears this after the new scene is active; the next queued name, if
            // any, is then taken.
            while (loadingInProgress)
            {
                yield return null;
            }
        }
    }

    void LoadSpeach()
    {
        // Defaults used when personSettings is empty; the background name is built from the
        // current chapter number.
        string personTex = "Char_Da_Fly";
        string bkgTex = string.Format("LoadingTextures/GUI_dialog_bkg_lvl_0{0}", Career.currentChapter);
        if (personSettings.Count > 0)
        {
            // The search starts at a random entry and wraps round: with 4 entries and idx 2, it
            // tries 2, 3, 0 and 1. An entry is usable when no filter names its person, or when the
            // first filter that does has its event set; if none is usable, idx stays at the random
            // start.
            int idx = Random.Range(0, personSettings.Count);
            // ищем фразу, для которой выполняется условие по событию
            int i, j;
            bool active;
            LevelData.Comics.PersonList person;
            for (i = 0; i < personSettings.Count; i++)
            { 
                j = (idx + i) % personSettings.Count;
                active = true;
                person = personSettings[j].person;
                for (int k = 0; k < dialogsFilter.Count; k++)
                {
                    if (dialogsFilter[k].person == person)
                    {
                        active = GameEvents.EventState (dialogsFilter [k].requiredEvt);
                        break;
                    }
                }

                if (active)
                {
                    idx = j;
                    break;
                }
            }
                                
            var p = personSettings[idx];
            personTex = p.personTexture;
            if (nameLabel)
            {
                nameLabel.gameObject.SetActive(true);
                nameLabel.text = p.name;
            }

            if (textLabel)
            {
                if (dialogsCSVAsset)
                {
                    // The asset is read as an XML table, and a dialog table that is already filled
                    // is reused.
                    LoadingDialogsController.LoadFromXml(dialogsCSVAsset);

                    var dialog = LoadingDialogsController.GetRandomDialog(p.person);

                    textLabel.gameObject.SetActive(true);
                    textLabel.text = dialog;
                }
            }
        }
        else
        {
            if (nameLabel)
                nameLabel.gameObject.SetActive(false);
            if (textLabel)
                textLabel.gameObject.SetActive(false);
        }
        this.personTex.mainTexture = ResourcesLoader.Load("LoadingTextures/" + personTex, true, true) as Texture;
        this.bkgTex.mainTexture = ResourcesLoader.Load(bkgTex, true, true) as Texture;
        // Recorded so that _DestroyImpl can unload them.
        loadedAssets.Add(this.personTex.mainTexture);
        loadedAssets.Add(this.bkgTex.mainTexture);
    }

    void StartDialog()
    {
        if (chapterLabel)
            chapterLabel.text = chapterName;
        if (raceLabel)
            raceLabel.text = raceName;

        // Each queued scene runs this again, so the listeners of the last one are replaced.
        if (nextBtn)
        {
            nextBtn.onClick.Clear();
            nextBtn.onClick.Add(new EventDelegate(()=>{NextPhrase();}));
        }
        // Shows the first phrase, if the comics has any.
        NextPhrase();
        if (comics != null)
        {
            // The first style entry matching the comics style replaces the background.
            var s = styleSettings.Find((StyleData a) => {return a.style == comics.style;});
            if (s != null && bkgTex != null)
            {
                bkgTex.mainTexture = ResourcesLoader.Load(s.bkgTexturePath, true, true) as Texture;
                loadedAssets.Add(bkgTex.mainTexture);
            }
        }

        if (raceBtn)
        {
            raceBtn.onClick.Clear();
            raceBtn.onClick.Add(new EventDelegate(()=>{GoToRace();}));
            var text = raceBtn.GetComponentInChildren<UILabel>();
            if (text)
                text.text = raceBtnText;
            // Hidden here; Update shows it once all phrases are seen and the level has loaded.
            raceBtn.gameObject.SetActive(false);
        }
    }

    IEnumerator UnscaledWait(float time)
    {
        float start = Time.unscaledTime;
        // Unscaled time keeps the wait in real time even when the time scale is changed; at least
        // one frame always passes.
        do
        {
            yield return null;
        } while (Time.unscaledTime < start + time);

    }

    public delegate AsyncOperation StartAction();

    StartAction actionDelegate;
    int checkC = 0;
    float prevProgress = 0;
    string checkOper = string.Empty;

    /// <summary>
    /// Stores the action so DoCheck can start it again, and resets the stall counters before
    /// starting it.
    /// </summary>
    AsyncOperation StartCheck(StartAction action)
    {
        actionDelegate = action;
        checkC = 0;
        prevProgress = 0;
        return action();
    }

    void DoCheck(ref AsyncOperation operation)
    {
        // Samples every 100 calls, which is one per frame in the callers. If progress has not
        // moved since the last sample, or since 0 at the first sample on call 100, the operation
        // is started again at priority 1 with the same activation flag. Through ref, the caller's
        // loop then waits on the new operation.
        if (checkC % 100 == 0)
        {
            if (checkC > 0)
            {
                if (operation.progress == prevProgress)
                {
                    Debug.Log(string.Format("{0} % {1} pr {2} act {3}", checkOper, operation.progress, operation.priority, operation.allowSceneActivation));
                    bool allowActivation = operation.allowSceneActivation;
                    operation = actionDelegate();
                    operation.priority = 1;
                    operation.allowSceneActivation = allowActivation;
                }
                prevProgress = operation.progress;
            }
        }
        ++checkC;
    }

    void Update()
    {
        // FIX for android > 4.4, android 5, android 6
        if (_framesBeforeDestroy > 0)
        {
            // Countdown set by SheduleDestroy; reaching 0 destroys the screen and ends this
            // Update.
            --_framesBeforeDestroy;
            if (_framesBeforeDestroy == 0)
            {
                _DestroyImpl();
                return;
            }
        }

        // True while more phrases remain after the current one: with 3 phrases, true at index 0
        // and 1.
        bool showNext = phraseIdx < phrases.Count - 1;

        if(nextBtn)
            nextBtn.gameObject.SetActive(showNext);

        if (loading)
        {
            // The indicator shows after the last phrase while the level is still loading, and
            // again once activation has been allowed.
            loading.gameObject.SetActive(!showNext && (!levelLoaded || levelInited));
        }

        // When there is no race button to press, the scene is activated as soon as loading reaches
        // 0.9.
        if ((skipRaceButton && levelLoaded && !levelInited))
        {
            GoToRace();
        } else if(raceBtn) {
            raceBtn.gameObject.SetActive(!showNext && levelLoaded && !levelInited);
        }

        if (customComicsBtn)
        {
            // The custom comics button appears only between load completion and activation.
            customComicsBtn.gameObject.SetActive(levelLoaded && !levelInited);
        }
    }

    void OnEnable()
    {
        // Split screen reuses the labels and textures to show the two players' cars instead of a
        // dialog.
        if (Settings.SplitScreen)
        {
            personTex.mainTexture = SplitCarsTexturesHolder.Instance.carTextureLeft;
            bkgTex.mainTexture = SplitCarsTexturesHolder.Instance.carTextureRight;
            textLabel.text = SplitCarsTexturesHolder.Instance.carNameLeft;
            chapterLabel.text = SplitCarsTexturesHolder.Instance.carNameRight;
        }
        else if (isDefault)
        {
            LoadSpeach();
        }
    }

    public bool ForceNextText()
    {
        // Returns false once the last phrase is shown, and true after advancing.
        if (phraseIdx >= phrases.Count - 1)
        {
            return false;
        }
        else
        {
            NextPhrase ();
            return true;
        }
    }

    List<LevelData.Comics.Phrase> phrases
    {
        get
        {
            // A new empty list is returned on each call when there are no comics.
            return comics == null ? new List<LevelData.Comics.Phrase>() : comics.phrases;
        }
    }

    bool skipRaceButton
    {
        get
        {
            // True when there is neither a race button nor custom comics. Otherwise the comics'
            // showLastButton flag decides; with no comics, phrases is empty, so the result is
            // true.
            if (raceBtn == null && customComics == null)
            {
                return true;
            }

            if (comics != null)
            {
                return !comics.showLastButton;
            }
            else
            {
                return (phrases.Count == 0);
            }
        }
    }

    GameObject customComics = null;
    UIButton customComicsBtn;

    void NextPhrase()
    {
        phraseIdx++;
        // The index keeps rising past the end; showNext in Update then stays false.
        if (phraseIdx >= phrases.Count)
            return;

        LevelData.Comics.Phrase phrase = phrases[phraseIdx];
        if (phrase.person == LevelData.Comics.PersonList.CustomComics)
        {
            ShowCustomComics();
        }
        else
        {
            ShowDialog();
        }
    }

    void ShowDialog()
    {
        LevelData.Comics.Phrase phrase = phrases[phraseIdx];
        // если в фразе задан текст, то устанавливаем его
        if (textLabel)
            textLabel.text = phrase.text;

        // показываем все объекты, который могли быть спрятаны в ShowCustomComics
        var camera 
            = GetComponentInChildren<Camera>();
        for (int i = 0; i < camera.transform.childCount; i++)
        {
            camera.transform.GetChild(i).gameObject.SetActive(true);
        }

        // Only the first settings entry for the phrase's person is used; with none, the textures,
        // name and colours stay as they were.
        var personData = personSettings.Find((PersonData a) => {return a.person == phrase.person;});
        if (personData != null)
        {
            if (personTex)
            {
                personTex.mainTexture = ResourcesLoader.Load(personData.personTexturePath, true, true) as Texture;
                loadedAssets.Add(personTex.mainTexture);
            }
            if (nameTex)
            {
                nameTex.mainTexture = ResourcesLoader.Load(personData.nameTexturePath, true, true) as Texture;
                loadedAssets.Add(nameTex.mainTexture);
            }
            if (nameLabel)
                nameLabel.text = personData.name;
            foreach (var p in parts)
            {
                p.color = personData.partsColor;
            }
        }

        // Rewards are applied each time this phrase is shown.
        if (phrase.action == LevelData.Comics.Phrase.PhraseAction.AddRewards)
        {
            LevelData.ApplyRewards(phrase.additionalRewards);
        }
    }

    void ShowCustomComics()
    {
        LevelData.Comics.Phrase phrase = phrases[phraseIdx];
        // The prefab is loaded from "comics/" plus the phrase's name and placed under the screen's
        // camera, whose other children stay hidden until ShowDialog shows them again.
        Object prefab = ResourcesLoader.Load("comics/" + phrase.customComicsName, true, true);
        customComics = Instantiate(prefab) as GameObject;
        Camera cam = GetComponentInChildren<Camera>();
        for (int i=0; i<cam.transform.childCount; ++i)
            cam.transform.GetChild(i).gameObject.SetActive(false);
        customComics.transform.parent = cam.transform;
        customComics.transform.localPosition = Vector3.zero;
        NGUITools.BringForward(customComics);
        customComicsBtn = customComics.GetComponentInChildren<UIButton>(true);
        if (customComicsBtn)
        {
            // Listeners run in the order added, so the prefab is destroyed before the next phrase
            // or the race starts; the last phrase goes straight to GoToRace.
            customComicsBtn.onClick.Add(new EventDelegate(()=>{DestroyCustomComics();}));

            bool last = phraseIdx == phrases.Count - 1;
            if (last)
                customComicsBtn.onClick.Add(new EventDelegate(()=>{GoToRace();}));
            else
                customComicsBtn.onClick.Add(new EventDelegate(()=>{NextPhrase();}));

            // Update shows this button once the level has loaded.
            customComicsBtn.gameObject.SetActive(false);
        }
    }

    void DestroyCustomComics()
    {
        customComicsBtn = null;
        if (customComics)
        {
            Destroy(customComics);
            customComics = null;
        }
    }

    void GoToRace()
    {
        InfoEvents.LevelStarted();
        // loadOperation is set in Start before levelLoaded can become true, and the buttons that
        // call this method are shown only after that.
        loadOperation.allowSceneActivation = true;
        levelInited = true;
        // Called directly so the buttons and indicator update in this frame.
        Update();
    }

    void OnLevelWasLoaded(int level)
    {
        if (Career.instance)
        {
            Career.instance.Restart();
        }
        if (Settings.Instance)
        {
            Settings.Instance.ClearStuff();
        }

        CarStaticPaintMap.Clear();

        EventsServer.CheckIntegrity();

        Debug.Log("(after init new scene)Profiler.usedHeapSize = " + Profiler.usedHeapSize);

        // This also runs for the "Loading" scene; only reaching the target scene schedules
        // destruction.
        if (SceneManager.GetActiveScene().name == sceneName)
        {
            SheduleDestroy();
        }
    }

    /// <summary>
    /// Static and set per scene in Start; the instance copy is what Update counts down.
    /// </summary>
    static int framesBeforeDestroy = 0;
    int _framesBeforeDestroy;

    void SheduleDestroy()
    {
        // With 0 the screen is destroyed at once; otherwise Update destroys it that many frames
        // later, for example 3 for Start.
        if (framesBeforeDestroy == 0)
        {
            _DestroyImpl();
        }
        _framesBeforeDestroy = framesBeforeDestroy;
    }

    void _DestroyImpl()
    {
        // Lets the Start coroutine take the next queued scene.
        loadingInProgress = false;

        // While scenes are still queued, the screen, its textures and the banner stay for the next
        // load.
        if (loadingQueue.Count == 0)
        {
            foreach(var assetPair in loadedAssets)
            {
                ResourcesLoader.UnloadAsset(assetPair);
            }
            loadedAssets.Clear();
            AdBannerManager.Hide ();
            Destroy(gameObject);

            if (onLoadFinish != null)
            {
                onLoadFinish();
            }
        }
        // Cleared even when the queue is not empty, so a callback set before then is dropped
        // without running.
        onLoadFinish = null;
    }

    void CheckPostProcessor()
    {
        var s = PostProcessor.instance;
        // The screen's own post processor is enabled only when no global instance exists.
        if (s == null && postProcessor != null)
        {
            postProcessor.enabled = true;
        }
    }

    void OnDestroy()
    {
        LoadingDialogsController.Unload();
        if (scene)
        {
            // The detached scene object was kept across loads, so it is destroyed here explicitly.
            Destroy(scene);
        }
    }
}
