// Plain stand-in for the game's material set-up (rendering): it only counts the calls.
using UnityEngine;

public class MaterialSetuper : MonoBehaviour
{
	public int cubemapsApplied;

	public void ApplyCubemapsForAllMaterials()
	{
		cubemapsApplied++;
	}
}
