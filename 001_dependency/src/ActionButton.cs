using UnityEngine;
using UnityEngine.SceneManagement;

public class ActionButton : MonoBehaviour
{
	public static void LoadGarage()
	{
		SceneManager.LoadScene("Garage");
	}
}
