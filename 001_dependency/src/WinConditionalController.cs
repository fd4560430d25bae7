using dependency;
using UnityEngine;

/// <summary>
/// Decides a race win: the player finished successfully and no opponent finished faster.
/// </summary>
public class WinConditionalController : MonoBehaviour
{
	void Awake()
	{
		this.RegisterDependency<WinConditionalController>(string.Empty);
	}

	void OnDestroy()
	{
		this.UnregisterDependency<WinConditionalController>(string.Empty);
	}

	public bool CheckWinConditionals()
	{
		var stats = RaceStats.Instance;
		var player = stats.GetCarStats("player");
		if (!player.success)
			return false;
		foreach (var driver in stats.GetDriversStats())
			if (driver != player && driver.finished && driver.success && driver.time < player.time)
				return false;
		return true;
	}
}
