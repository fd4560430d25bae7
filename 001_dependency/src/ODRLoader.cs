/*
 * Startup screen for downloading resources. Awake shows a launch image, keeps the object across
 * loads, and switches to the downloading screen one second later. Start begins the resource bundle
 * download, and Update polls ResourcesLoader each frame to move the progress bar or show an error
 * popup with a retry button. On success it loads "Intro" and stops further polling.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class ODRLoader : MonoBehaviour
{
    [SerializeField]
    UIProgressBar progressBar;
    [SerializeField]
    GameObject errorRoot;
    [SerializeField]
    UILabel msgTxt;
    [SerializeField]
    UIButton retryBtn;

    [SerializeField]
    GameObject downloadingScreen;
    [SerializeField]
    GameObject launchImageScreen;
    [SerializeField]
    UILabel noInternetLabel;

    bool disableUpdate = false;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy, so instance is null once the object is gone.
    /// </summary>
    private static ODRLoader _instance;


    public static ODRLoader instance {
        get {
            return _instance;
        }
    }

    public void HideAllCameras()
    {
        downloadingScreen.SetActive(false);
        launchImageScreen.SetActive(false);
        // Removes the object within this frame rather than at the end of it.
        DestroyImmediate(this.gameObject);
    }

    void Awake()
    {
        if (disableUpdate) return;
        _instance = this;

        DontDestroyOnLoad(gameObject);

        noInternetLabel.enabled = false;

        ShowLaunchImage();
        StartCoroutine(ShowLoadingScreenAfterTimeOut(1f));
    }

    void OnDestroy()
    {
        _instance = null;
    }

    IEnumerator ShowLoadingScreenAfterTimeOut(float timeOut)
    {
        yield return new WaitForSeconds(timeOut);
        ShowDownloadingScreen();
    }

    void Start()
    {
        if (disableUpdate) return;
        retryBtn.AddOnClick(new EventDelegate(OnRetryClick));
        errorRoot.SetActive(false);
        ResourcesLoader.instance.StartLoadingResourcesBundle();
    }

    void Update()
    {
        if (disableUpdate) return;
        // Shown whenever the device reports no network.
        noInternetLabel.enabled = (Application.internetReachability == NetworkReachability.NotReachable);

        // While the error popup is up, polling pauses until the retry button hides it.
        if (!errorRoot.activeSelf)
        {
            if (ResourcesLoader.instance.IsLoadingFinished)
            {
                // ErrorString is read after this call, so any error it holds at that point leads
                // to the popup instead of Intro.
                ResourcesLoader.instance.FinishLoadingResourcesBundle();

                if (ResourcesLoader.instance.ErrorString != null) {
                    ShowErrorPopup (ResourcesLoader.instance.ErrorString);
                } else {
                    // Stops the delayed switch to the downloading screen in case it has not fired
                    // yet.
                    StopAllCoroutines();
                    SetProgress (1f);
                    SceneManager.LoadScene ("Intro");
                    // Stops Update from polling again after Intro is requested.
                    disableUpdate = true;
                }
            }
            else if (ResourcesLoader.instance.ErrorString != null)
            {
                ShowErrorPopup(ResourcesLoader.instance.ErrorString);
            }
            else
            {
                SetProgress(ResourcesLoader.instance.LoadingProgress);
            }
        }
    }

    void ShowLaunchImage()
    {
        downloadingScreen.SetActive(false);
        launchImageScreen.SetActive(true);
    }

    void ShowDownloadingScreen()
    {
        downloadingScreen.SetActive(true);
        launchImageScreen.SetActive(false);
    }

    void SetProgress(float value01)
    {
        progressBar.value = value01;
    }

    void ShowErrorPopup(string msg)
    {
        ShowDownloadingScreen();

        errorRoot.SetActive(true);
        msgTxt.text = msg;
    }

    void OnRetryClick()
    {
        // Restarts the download and hides the popup so Update resumes polling.
        ResourcesLoader.instance.StartLoadingResourcesBundle();
        errorRoot.SetActive(false);
    }

}
