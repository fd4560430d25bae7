/*
 * Starts scene loads through the loading screen. LoadScene stores the level data in Settings and
 * takes the comics and chapter name from it, then Load starts loading and hands both to the
 * LoadingScreen it then finds in the scene. That last step relies on such a screen existing as
 * soon as StartLoading returns.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ActionButton : MonoBehaviour
{
	public static void LoadGarage()
	{
		SceneManager.LoadScene("Garage");
	}

	public static void LoadScene(string sceneName, LevelData levelData = null, LevelData.Comics comics = null)
	{
		string chapterName = null;
		if (levelData)
		{
			Settings.Instance.levelData = levelData;
			if (comics == null)
				comics = levelData.comics;
			if (levelData.levelsSequence)
				chapterName = levelData.levelsSequence.chapterName;
		}
		// The default screen is used only when no comics were given and the level had none either.
		Load(sceneName, comics, comics == null ? "LoadingScreenDefault" : "LoadingScreen", chapterName);
	}

	public static void Restart(bool showLoading)
	{
		Load(SceneManager.GetActiveScene().name, null, showLoading ? "LoadingScreenDefault" : "LoadingScreen");
	}

	static void Load(string sceneName, LevelData.Comics comics, string screenName, string chapterName = null)
	{
		LoadingScreen.StartLoading(sceneName, screenName);
		var screen = Object.FindObjectOfType<LoadingScreen>();
		screen.comics = comics;
		screen.chapterName = chapterName;
	}
}
