/*
 * Runs the OfferUpgradeCarLure components found under this object. On Start, and on each scene
 * load whose active scene name starts with "Garage", it starts every lure that has no stored offer
 * record and whose Check passes. GetRunningLure then picks the offer to show. OnUpdateOfferLure is
 * an empty callback by default, and lures invoke it after their purchase state changes.
 */
using System;
using System.Collections.Generic;
using NetworkModel;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;

public class OfferUpgradeCar : MonoBehaviour
{
    public Action<OfferUpgradeCarLure> OnUpdateOfferLure = (a) => { };

    List<OfferUpgradeCarLure> lures
    {
        // The list is rebuilt from the child components on every read, so a lure added or removed
        // at runtime is seen on the next check.
        get { return new List<OfferUpgradeCarLure>(GetComponentsInChildren<OfferUpgradeCarLure>()); }
    }

    void Start()
    {
        // Runs the same garage check once for the scene that is already active when this object
        // starts.
        OnLevelWasLoaded(SceneManager.GetActiveScene().buildIndex);
    }

    void OnLevelWasLoaded(int sceneIdx)
    {
        if (SceneManager.GetActiveScene().name.StartsWith("Garage"))
        {
            CheckLures();
        }
    }

    /// <summary>
    /// проверяем - нужно ли нам запустить ловушку
    /// </summary>
    public void CheckLures()
    {
        DateTime now = UnbiasedTime.Instance.Now().ToUniversalTime();
        Dictionary<string, OfferData> offerProgresses = Settings.Instance.profile.OfferData;

        foreach(var lure in lures)
        {
            if (!offerProgresses.ContainsKey(lure.id) && lure.Check())
            {
                lure.StartOffer();
            }
         }
    }

    public OfferUpgradeCarLure GetRunningLure()
    {
        OfferUpgradeCarLure result = null;
        DateTime now = UnbiasedTime.Instance.Now().ToUniversalTime();

        // A lure is a candidate only if its record exists, is unaccepted, is not waiting on a
        // purchase, and has not passed EndDate. EndDate is compared in UTC ticks, the same clock
        // StartOffer uses.
        foreach (var lure in lures)
        {
            OfferData data = lure.GetOfferData();
            if (data != null && !data.Accept && !lure.WaitPurchase())
            {
                if (now.Ticks > data.EndDate)
                {
                    continue;
                }
                else if (result != null && result.GetOfferData().StartDate > data.StartDate)
                {
                    continue;
                }

                result = lure;
            }
        }
        return result;
    }


}
