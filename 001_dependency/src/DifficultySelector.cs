/*
 * A component that only holds the selected difficulty as an integer.
 */
using UnityEngine;

public class DifficultySelector : MonoBehaviour
{
	public int selected;
}
