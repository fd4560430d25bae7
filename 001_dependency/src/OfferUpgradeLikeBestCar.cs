/*
 * Watches for cars added to the profile while the current screen is not in ignoreScreens. On the
 * next Update it asks CarRating for the upgrades of the best comparable car and pushes a
 * NewCarUpgradePopup when that rating beats the new car's. AddCar only records the name, and
 * Update does the check one frame later.
 */
using NetworkModel;
using System.Collections.Generic;
using UnityEngine;


public class OfferUpgradeLikeBestCar : MonoBehaviour
{
    string newCarName;
    bool checkCar;
    public List<string> ignoreScreens = new List<string>();

    void Start()
    {
        Settings.Instance.OnAddCar += AddCar;
    }

    private void OnDestroy()
    {
        // The null check guards against Settings already being gone when this object is destroyed.
        if( Settings.Instance )
            Settings.Instance.OnAddCar -= AddCar;
    }

    void AddCar(string carName)
    {
        // Cars added with no screen controller, or on an ignored screen, never trigger the popup.
        if (ScreenController.instance == null || ignoreScreens.Contains(ScreenController.instance.currentScreen))
            return;

        newCarName = carName;
        checkCar = true;
    }

    void Update()
    {
        // The flag is cleared before the check, so each added car is handled once. If two cars
        // arrive before one Update, only the last name is checked.
        if (checkCar)
        {
            checkCar = false;
            var car = Settings.Instance.profile.Cars.Find((Car a) => a.Model == newCarName);
            var result = CarRating.GetUpgradesLikeBestCar(newCarName, car.Upgrades.RaceMod);
            if (null != result)
            {
                if (result.raiting > car.Rating)
                {
                    var screen = ScreenController.instance.GetScreen<NewCarUpgradePopup>();
                    screen.carName = newCarName;
                    screen.upgradeData = result;
                    ScreenController.instance.PushPopup(screen);
                }
            }
        }
    }
}
