// Plain stand-in for the game's impostor renderer: it only holds the two scenery groups around the
// camera, which a caller or test sets.
using UnityEngine;

public class ImpostorManager : MonoBehaviour
{
	public GameObject[] CurrentImpostorGroups = new GameObject[2];
}
