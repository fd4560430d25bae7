/*
 * Holds the global static flag ForcedDisabledRefs.
 */
using UnityEngine;

public class PrefabLink : MonoBehaviour
{
	public static bool ForcedDisabledRefs;
}
