using UnityEngine;

public class MapSelector : MonoBehaviour
{
	public MapLevelSelector currentMap;
}
