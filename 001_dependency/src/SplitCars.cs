/*
 * Holds cars set up in the inspector, three per chapter across five chapters, together with one
 * level per chapter, and turns them into the split-screen car list in Settings. Init fills the
 * static arrays and then builds one network car per entry, with upgrade cards expanded from
 * per-category grade counts. With forceRatings it rebuilds even an existing list, then recomputes
 * each car's rating in a coroutine and stores the result in ratingRuntime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SplitCars : MonoBehaviour
{
    [System.Serializable]
    public class UpgradeInfo
    {
        public UpgradeData2.UpgradeCategory cat = UpgradeData2.UpgradeCategory.Drivetrain;
        public List<CategoryInfo> upgrades = new List<CategoryInfo>();
    }

    [System.Serializable]
    public class CategoryInfo
    {
        public UpgradeData2.UpgradeGrade grade;
        public int count;
    }

    [System.Serializable]
    public class CarInfo
    {
        public string carName;
        public float rating;
        public float ratingRuntime;
        public List<UpgradeInfo> categories = new List<UpgradeInfo>();
    }

    [Header("Chapter 1")]
    public CarInfo car1_8;
    public CarInfo car2_8;
    public CarInfo car3_8;
    public LevelData level_1;

    [Header("Chapter 2")]
    public CarInfo car1_4;
    public CarInfo car2_4;
    public CarInfo car3_4;
    public LevelData level_2;

    [Header("Chapter 3")]
    public CarInfo car1_2;
    public CarInfo car2_2;
    public CarInfo car3_2;
    public LevelData level_3;

    [Header("Chapter 4")]
    public CarInfo car1_1;
    public CarInfo car2_1;
    public CarInfo car3_1;
    public LevelData level_4;

    [Header("Chapter 5")]
    public CarInfo car1_0;
    public CarInfo car2_0;
    public CarInfo car3_0;
    public LevelData level_5;

    /// <summary>
    /// These static arrays are filled only by Init; ChapterLevel and DoCheckRatings index into
    /// them, so Init has to run first.
    /// </summary>
    private static CarInfo[] cars;
    private static LevelData[] levels;

    public static SplitCars Instance { get; set; }

    public LevelData ChapterLevel(int chapterId)
    {
        // chapterId is zero-based, so 0 returns level_1 and 4 returns level_5.
        return levels[chapterId];
    }

    /// <summary>
    /// Expands the matching category into one card per counted upgrade: grades with counts 2 and 1
    /// give three cards. A missing category gives an empty list, and if a category appears twice
    /// only the first entry is used.
    /// </summary>
    List<NetworkModel.UpgradeCard> Upgrades(CarInfo car, UpgradeData2.UpgradeCategory cat)
    {
        UpgradeInfo info = car.categories.Find(c => c.cat == cat);
        List<NetworkModel.UpgradeCard> result = new List<NetworkModel.UpgradeCard>();
        if (info == null)
            return result;
        foreach (var grade in info.upgrades)
        {
            for (int i = 0; i < grade.count; i++)
                result.Add(new NetworkModel.UpgradeCard((int)cat, (int)grade.grade));
        }
        return result;
    }

    public void Init(bool forceRatings = false)
    {
        // Without forceRatings, an existing list is kept and nothing is rebuilt, the static arrays
        // included.
        if (Settings.Instance.SplitScreenCars != null && !forceRatings)
            return;
        cars = new[]
        {
            car1_8, car2_8, car3_8,
            car1_4, car2_4, car3_4,
            car1_2, car2_2, car3_2,
            car1_1, car2_1, car3_1,
            car1_0, car2_0, car3_0
        };
        levels = new[]
        {
            level_1, level_2, level_3, level_4, level_5
        };

        Settings.Instance.SplitScreenCars = new List<NetworkModel.Car>();
        foreach (var car in cars)
        {
            // Each car takes its configured name and rating and a single default DragTime entry;
            // its upgrade lists are filled in below.
            NetworkModel.Car newCar = new NetworkModel.Car(car.carName, 1, new NetworkModel.Upgrades(), new List<NetworkModel.DragTime>(new NetworkModel.DragTime[]
                {
                    new NetworkModel.DragTime()
                }
            ), car.rating);
            newCar.Upgrades.RaceMod = true;
            newCar.Upgrades.Engine = Upgrades(car, UpgradeData2.UpgradeCategory.Engine);
            newCar.Upgrades.Induction = Upgrades(car, UpgradeData2.UpgradeCategory.Induction);
            newCar.Upgrades.Drivetrain = Upgrades(car, UpgradeData2.UpgradeCategory.Drivetrain);
            newCar.Upgrades.Intake = Upgrades(car, UpgradeData2.UpgradeCategory.Intake);
            newCar.Upgrades.Tires = Upgrades(car, UpgradeData2.UpgradeCategory.Tires);
            newCar.Upgrades.Weight = Upgrades(car, UpgradeData2.UpgradeCategory.Weight);
            newCar.Upgrades.Nitro = Upgrades(car, UpgradeData2.UpgradeCategory.Nitro);
            Settings.Instance.SplitScreenCars.Add(newCar);
        }
        if (forceRatings)
            Settings.Instance.StartCoroutine(DoCheckRatings());
    }

    IEnumerator DoCheckRatings()
    {
        Settings set = Settings.Instance;
        for (int i = 0; i < set.SplitScreenCars.Count; i++)
        {
            NetworkModel.Car car = set.SplitScreenCars[i];
            // Cars are rated one at a time, each routine finishing before the next begins. Index i
            // matches cars[i] because the list was built from that array in order.
            yield return set.StartCoroutine(set.UpdateRatingRoutine(car, Settings.TimeType.Basic, -1f, true, 0.02f));
            cars[i].ratingRuntime = (float)car.Rating;
        }
    }

    /// <summary>
    /// Adds the car as a "player" entry in the level's player data, with paint defined by the given
    /// preset id.
    /// </summary>
    void AddCar(LevelData currentLevel, NetworkModel.Car car, string playerName, int presetId)
    {
        var op = new LevelData.OpponentCar("player", car.Model, playerName);
        op.DefinePaint = true;
        op.PresetId = presetId;
        op.upgrades = new UpgradeData2.UpgradeList(car.Upgrades);
        op.RuntimeRating = (float)car.Rating;
        currentLevel.playerData.Add(op);
    }

}
