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
			Settings.Instance.levelData = levelData;
		SceneManager.LoadScene(sceneName);
	}

	public static void Restart(bool showLoading)
	{
		LoadScene(SceneManager.GetActiveScene().name);
	}
}
