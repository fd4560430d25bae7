/*
 * Holds the static float CalcPercentage.
 */
using UnityEngine;

public class RedesignPartSelection : MonoBehaviour
{
	public static float CalcPercentage;
}
