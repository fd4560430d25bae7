/*
 * Keeps the list of maps and which one is current.
 */
using System.Collections.Generic;
using UnityEngine;

public class MapSelector : MonoBehaviour
{
	public MapLevelSelector currentMap;
	public List<MapLevelSelector> maps = new List<MapLevelSelector>();

	public int maxAvailableMap
	{
		// FindLastIndex gives -1 when no map is available, and this is clamped to 0.
		get { return Mathf.Max(0, maps.FindLastIndex(map => map.isAvailable)); }
	}

	public void GotoPage(int page, float time)
	{
		currentMap = maps[page];
	}
}
