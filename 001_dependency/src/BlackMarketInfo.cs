/*
 * Makes weighted random picks for the black market: an upgrade category for a car class, a car
 * class for upgrade parts, and a blueprint car id. Each pick uses the same roulette. It sums the
 * weights, draws Random.value, subtracts each candidate's share in order and returns the first
 * candidate that brings the draw to zero or below. Class weights depend on the highest class
 * unlocked on the map screen.
 */
using UnityEngine;

public static class BlackMarketInfo
{
    public const float SPECIAL_BLUEPRINT_CAR_PROBABILITY = 0.6f;

    public static InfoCarData.CarClass maxAvailableCarClass
    {
        get
        {
            var map = ScreenController.instance.GetScreen<MapScreen>();
            var currentMap = map.mapSelector.maxAvailableMap;
            // The class value is 11 plus the highest available map index, e.g. map 2 gives class
            // 13.
            var maxClass = 11 + currentMap;
            return (InfoCarData.CarClass)maxClass;
        }
    }

    public static UpgradeData2.UpgradeCategory GetMostPossibleCategoryForCarClass(InfoCarData.CarClass carClass)
    {
        var allCategoryCount = 0;
        foreach (var profile in Settings.Instance.profile.Cars)
        {
            if (InfoCarData.CarClassByName(profile.Model) == carClass)
            {
                var upgradeList = new UpgradeData2.UpgradeList(profile.Upgrades);
                for (var category = UpgradeData2.UpgradeCategory.Engine;
                    category < UpgradeData2.UpgradeCategory.Last;
                    ++category)
                {
                    allCategoryCount += upgradeList.Count(category, UpgradeData2.UpgradeGrade.Nothing);
                }
            }
        }

        var random = UnityEngine.Random.value;
        foreach (var profile in Settings.Instance.profile.Cars)
        {
            if (InfoCarData.CarClassByName(profile.Model) == carClass)
            {
                var upgradeList = new UpgradeData2.UpgradeList(profile.Upgrades);
                for (var category = UpgradeData2.UpgradeCategory.Engine;
                    category < UpgradeData2.UpgradeCategory.Last;
                    ++category)
                {
                    // Example: counts 3 and 1 over a total of 4, with a draw of 0.8, leave 0.05
                    // after the first category and then -0.2, so the second category wins. A total
                    // of 0 makes each share NaN, so no test passes and Drivetrain is returned.
                    random -= (float)upgradeList.Count(category, UpgradeData2.UpgradeGrade.Nothing) / allCategoryCount;
                    if (random <= 0)
                    {
                        return category;
                    }
                }
            }
        }
        
        return UpgradeData2.UpgradeCategory.Drivetrain;
    }

    public static InfoCarData.CarClass GetMostPossibleCarClassForUpgradePart()
    {
        var allCategoryCount = 0;
        for (var carClass = 11; carClass < (int)InfoCarData.CarClass.All; ++carClass)
            allCategoryCount += GetWeightForCarClassUpgradeParts((InfoCarData.CarClass)carClass);

        var random = UnityEngine.Random.value;
        for (var carClass = 11; carClass < (int)InfoCarData.CarClass.All; ++carClass)
        {
            var clazz = (InfoCarData.CarClass)carClass;
            var current = GetWeightForCarClassUpgradeParts(clazz);
            var percent = current / (float)allCategoryCount;
            random -= percent;
            if (random <= 0)
            {
                return clazz;
            }
        }
        
        return InfoCarData.CarClass.All;
    }

    public static int GetWeightForCarClassUpgradeParts(InfoCarData.CarClass carClass)
    {
        // Classes above the maximum start at 0 and others at 10; the bonuses are added either way.
        // E.g. the maximum class holding the current car, outside a championship day, weighs 10 +
        // 50 + 30 = 90.
        var result = (int)carClass > (int)maxAvailableCarClass ? 0 : 10;
        if (maxAvailableCarClass == carClass)
        {
            result += 50;
        }

        if (Championship.IsChampionshipDayForCar(carClass) && Settings.Instance.HasCarClass(carClass))
        {
            result += 30;
        }

        if (InfoCarData.CarClassByName(Settings.Instance.profile.CurrentCar) == carClass)
        {
            result += 30;
        }
        
        return result;
    }

    public static string GetCarClassForBlueprint(bool isGotchaOnly)
    {
        // Classes are tried in order and the first whose list yields a pick returns it. A later
        // class is tried only if the draw stays positive.
        for (var carClass = 11; carClass < (int)InfoCarData.CarClass.All; ++ carClass)
        {
            var carClassList = CarBlueprints.GenerateGotcha((InfoCarData.CarClass)carClass, isGotchaOnly);
            if (carClassList.Count > 0)
            {
                var carClassCount = 0;
                foreach (var carId in carClassList)
                    carClassCount += GetWeightForCarBlueprint(carId);

                var random = UnityEngine.Random.value;
                foreach (var carId in carClassList)
                {
                    var current = GetWeightForCarBlueprint(carId);
                    var percent = (float)current / carClassCount;
                    // Special cars get a share of at least 0.6, so shares can sum above 1. E.g.
                    // weights 3 and 5 give 0.375 and 0.625; if the first car is special it takes
                    // 0.6, and a draw of 0.5 picks it.
                    if (IsBlueprintSpecialCar(carId) && percent < 0.6f)
                    {
                        percent = 0.6f;
                    }
                    random -= percent;
                    if (random <= 0)
                    {
                        return carId;
                    }
                }
            }
        }

        return string.Empty;
    }

    public static bool AvailableBlueprint(bool isGotchaOnly)
    {
        return !string.IsNullOrEmpty(GetCarClassForBlueprint(isGotchaOnly));
    }

    public static int GetWeightForCarBlueprint(string carId)
    {
        // Each collected blueprint part adds 1, e.g. 4 parts weigh 7.
        var baseWeight = 3;
        return baseWeight + CarBlueprints.GetBlueprintPartsCollected(carId);
    }

    public static bool IsBlueprintSpecialCar(string carId)
    {
        return Championship.IsBonusCarToday(carId)
               && !Settings.Instance.HasCar(carId)
               && !((int)InfoCarData.CarClassByName(carId) > (int)maxAvailableCarClass);
    }
}
