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
		if (levelData)
		{
			Settings.Instance.levelData = levelData;
			if (comics == null)
				comics = levelData.comics;
		}
		Load(sceneName, comics, comics == null ? "LoadingScreenDefault" : "LoadingScreen");
	}

	public static void Restart(bool showLoading)
	{
		Load(SceneManager.GetActiveScene().name, null, showLoading ? "LoadingScreenDefault" : "LoadingScreen");
	}

	static void Load(string sceneName, LevelData.Comics comics, string screenName)
	{
		LoadingScreen.StartLoading(sceneName, screenName);
		Object.FindObjectOfType<LoadingScreen>().comics = comics;
	}
}
