using UnityEngine;

/// <summary>
/// One row of a results table: driver, car, place and avatar.
/// </summary>
public class ResultScreenPlayerRecord : MonoBehaviour
{
	public UILabel playerName;
	public UILabel carName;
	public UILabel place;
	public UITexture avatar;
	public GameObject playerMark;

	public void Setup(NetworkModel.Car car, string name, string rank, bool isPlayer)
	{
		if (playerName)
			playerName.text = name;
		if (carName)
			carName.text = car != null ? car.Model : string.Empty;
		if (place)
			place.text = rank;
		if (playerMark)
			playerMark.SetActive(isPlayer);
	}
}
