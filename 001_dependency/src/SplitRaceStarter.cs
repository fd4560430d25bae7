/*
 * On start, looks up the two configured car models in the player's profile and adds them as
 * player1 and player2 to a copy of the level data marked as split screen. The copy is kept across
 * scene loads, set as the current level, and its scene is loaded.
 */
using UnityEngine;

public class SplitRaceStarter : MonoBehaviour
{
    public string car1;
    public string car2;
    public LevelData levelData;

    void AddCar(LevelData currentLevel, NetworkModel.Car car, string playerName)
    {
        var op = new LevelData.OpponentCar("player", car.Model, playerName);
        op.DefinePaint = true;
        op.PresetId = car.PaintId;
        op.upgrades = new UpgradeData2.UpgradeList(car.Upgrades);
        op.RuntimeRating = (float)car.Rating;
        currentLevel.playerData.Add(op);
    }

    void Start()
    {
        NetworkModel.Car car1 = Settings.Instance.profile.Cars.Find(c => c.Model == this.car1);
        NetworkModel.Car car2 = Settings.Instance.profile.Cars.Find(c => c.Model == this.car2);

        // The player entries go into a copy, so the referenced levelData itself is not modified.
        LevelData currentLevel = Instantiate(levelData.gameObject).GetComponent<LevelData>();
        AddCar(currentLevel, car1, "player1");
        AddCar(currentLevel, car2, "player2");

        currentLevel.SplitScreen = true;

        DontDestroyOnLoad(currentLevel);
        Settings.Instance.levelData = currentLevel;
        ActionButton.LoadScene(currentLevel.sceneName, currentLevel, null);
    }
}
