/*
 * Shows a countdown button for a running upgrade-car lure offer. While enabled, it rechecks the
 * offer whenever the screen stack changes or the offer manager reports an update. CheckOffer hides
 * the button unless the parent screen's name is in allowedScreens and a lure is running. Otherwise
 * it starts a timer to the offer's end and, on screens listed in screensForShowPopup, opens the
 * popup if the lure has not been shown yet. Clicking the button also opens the popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class UpgradeCarLureButton : MonoBehaviour {

    public UIButton button;

    public TimerContainer timer;
    EventDelegate dlg;

    public List<string> allowedScreens = new List<string>();
    public List<string> screensForShowPopup = new List<string>();

    void Awake()
    {
        button.gameObject.SetActive(false);

        button.onClick.Add(new EventDelegate(ShowPopup));
        // Kept in a field so OnDisable removes the same delegate that OnEnable added.
        dlg = new EventDelegate(CheckOffer);
    }

    void OnEnable()
    {
        ScreenController.instance.onScreenStackChanged.Add(dlg);
        if (OfferManager.instance)
        {
            OfferManager.instance.offerUpgradeCarLure.OnUpdateOfferLure += OnUpdateOfferLure;

        }
    }

    void OnDisable()
    {
        ScreenController.instance.onScreenStackChanged.Remove(dlg);
        if (OfferManager.instance)
        {
            OfferManager.instance.offerUpgradeCarLure.OnUpdateOfferLure -= OnUpdateOfferLure;
        }
    }

    void OnUpdateOfferLure(OfferUpgradeCarLure lure)
    {
        CheckOffer();
    }

    void CheckOffer()
    {
        IScreen scr = GetComponentInParent<IScreen>();
        if (scr == null || !allowedScreens.Contains(scr.name))
        {
            button.gameObject.SetActive(false);
            return;
        }
        if (OfferManager.instance == null ||
            OfferManager.instance.offerUpgradeCarLure == null)
        {
            button.gameObject.SetActive(false);
            return;
        }

        var lure = OfferManager.instance.offerUpgradeCarLure.GetRunningLure();
        button.gameObject.SetActive(lure != null);
        if (lure != null)
        {
            DateTime dt = new DateTime(lure.GetOfferData().EndDate);//UTC
            timer.StartTimer(() =>
            {
                DateTime nowTime = UnbiasedTime.Instance.Now().ToUniversalTime();
                double hardClose = dt.Subtract(nowTime).TotalSeconds;
                // The timer callback returns the remaining whole seconds, for example 90 for an
                // end 90 seconds away. Once the end time has passed, it stops the timer and hides
                // the button.
                if (hardClose <= 0)
                {
                    timer.StopAllCoroutines();
                    button.gameObject.SetActive(false);
                }
                return (int)hardClose;
            });

            if (screensForShowPopup.Contains(scr.name) &&
                !lure.wasShowed)
            {
                ShowPopup();
            }
        }
    }

    void ShowPopup()
    {
        ScreenController.instance.PushScreen<UpgradeCarLurePopup>(true, true);
    }
}
