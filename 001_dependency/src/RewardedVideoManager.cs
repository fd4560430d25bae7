/*
 * Runs one rewarded-video request at a time across the AdColony and Unity Ads providers. Show
 * lazily creates a persistent manager whose Awake warms up both providers. ShowInternal accepts a
 * request only in WaitForUser, stores the callback and starts ShowCoroutine, which picks a ready
 * provider within a half-second window, mutes music and starts playback. The provider's finish
 * callback restores the music setting and calls ReportResult, which turns the outcome into the
 * caller's boolean and returns the state to WaitForUser.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class RewardedVideoManager : MonoBehaviour
{
    /// <summary>
    /// Seconds of real time after the Show call allowed for finding a ready provider.
    /// </summary>
    private const float TimeOut = 0.5f;

    private static RewardedVideoManager _instance;
    private List<IRewardedVideoProvider> _providers = new List<IRewardedVideoProvider>();
    private State _state;
    private bool _requireFullAds;
    private float _showCallTimeStamp;
    private Action<bool> _onShow;
    private bool _prevMusicValue;

    public static void Show(Action<bool> OnShow, bool requireFullAds)
    {
        instance.ShowInternal(OnShow, requireFullAds);
    }


    private static RewardedVideoManager instance
    {
        get
        {
            // AddComponent runs Awake, which assigns _instance, so the getter returns the new
            // component.
            if (_instance == null)
            {
                GameObject gameObject = new GameObject();

                gameObject.name = "RewardedVideoManager";

                gameObject.AddComponent<RewardedVideoManager>();
            }

            return _instance;
        }
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            Debug.LogError("Multiple instances of RewardedVideoManager are not allowed");
            return;
        }

        DontDestroyOnLoad(gameObject);

        // Order matters: the selection loop prefers earlier entries, so AdColony wins over Unity
        // Ads when both are ready.
        _providers.Add(RewardedVideoProvider<AdColonyProvider>.instance);
        _providers.Add(RewardedVideoProvider<UnityAdsProvider>.instance);
		
        foreach (var provider in _providers)
            provider.WarmUp();
    }

    private void ShowInternal(Action<bool> OnShow, bool requireFullAds)
    {

        // A Show call made while another request is pending gets false and leaves the running
        // request untouched.
        if (_state == State.WaitForUser)
        {
            _requireFullAds = requireFullAds;
            _state = State.WaitForProvider;
            _showCallTimeStamp = Time.realtimeSinceStartup;
            _onShow = OnShow;
            StartCoroutine(ShowCoroutine());
        }
        else
        {
            Debug.LogError("RewardedVideoManager.Show is called before completion of previous call");
            if (OnShow != null)
                OnShow(false);
        }
    }

    enum State
    {
        WaitForUser,
        WaitForProvider,
        WaitForAdsCompletion
    }

    IEnumerator ShowCoroutine()
    {
        if (Application.isEditor)
        {
            // In the editor this reports a plain success, so the caller receives true without any
            // video.
            ReportResult(false, false, false);
            yield break;
        }        

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.Log("Rewarded video failed, because internet is not reachable");
            // No network counts as a technical error: the caller gets true unless full ads were
            // required.
            ReportResult(true);
            yield break;
        }

        IRewardedVideoProvider selectedProvider = null;
        // Polls once per frame. The inner loop stops at the currently selected provider, so
        // picking the first provider ends the wait at once. A later provider can still be replaced
        // by an earlier one until the timeout. Example: if only Unity Ads is ready, the loop keeps
        // checking AdColony for the full 0.5 s before using Unity Ads.
        while (_state == State.WaitForProvider && _providers.Count > 0 && selectedProvider != _providers[0] && !CheckTimeOut())
        {
            foreach (var provider in _providers)
            {
                if (provider == selectedProvider)
                    break;

                if (provider.IsVideoAvailable)
                {
                    selectedProvider = provider;
                    break;
                }
            }

            yield return null;
        }

        if (selectedProvider == null)
        {
            Debug.Log("Reward video failed, because there is no ads available for this user");
            // Reported as a timeout, so the caller gets true unless full ads were required.
            ReportResult(false, false, true);
            yield break;
        }

        // Availability is checked again because the selection may be several frames old when the
        // loop ends. The current music setting is saved before muting so OnRewardedVideoFinished
        // can restore it.
        if (selectedProvider.IsVideoAvailable && selectedProvider.ShowVideo(OnRewardedVideoFinished))
        {
            Debug.Log("Rewarded video begin (" + selectedProvider.GetType().Name + ")");
            _prevMusicValue = Settings.Instance.musicEnabled;
            Settings.Instance.musicEnabled = false;
        }
        else
        {
            Debug.Log("Failed to start rewarded video (" + selectedProvider.GetType().Name + ")");
            ReportResult(true);
            yield break;
        }
    }

    private void OnRewardedVideoFinished(RewardedVideoShowResult result)
    {
        Debug.Log("Rewarded video end (" + result.ToString() + ")");
        Settings.Instance.musicEnabled = _prevMusicValue;

        // Cancelled gives false, Failed gives true unless full ads were required, and Succeeded
        // gives true.
        if (result == RewardedVideoShowResult.Cancelled)
            ReportResult(false, true);
        else if (result == RewardedVideoShowResult.Failed)
            ReportResult(true);
        else if (result == RewardedVideoShowResult.Succeeded)
            ReportResult(false, false, false);
    }

    /// <summary>
    /// Flags are checked in order: user close first, then timeout, then technical error; the last
    /// two both yield !_requireFullAds. Example: a timeout with requireFullAds true gives false,
    /// and with it false gives true. Reports arriving in WaitForUser are dropped, and the state is
    /// reset in every case.
    /// </summary>
    private void ReportResult(bool technicalError = false, bool closedByUser = false, bool timeOut = false)
    {
        if (_onShow != null && _state != State.WaitForUser)
        {
            if (closedByUser)
            {
                _onShow(false);
            }
            else if (timeOut)
            {
                _onShow(!_requireFullAds);
            }
            else if (technicalError)
            {
                _onShow(!_requireFullAds);
            }
            else
            {
                _onShow(true);
            }
        }

        _state = State.WaitForUser;
    }

    private bool CheckTimeOut()
    {
        // Elapsed real time is compared with TimeOut, and only while a provider is still being
        // sought.
        return _state == State.WaitForProvider && Time.realtimeSinceStartup - _showCallTimeStamp > TimeOut;
    }
}
