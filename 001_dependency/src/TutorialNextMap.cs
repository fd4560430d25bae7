/*
 * Moves the map selector to each newly unlocked map. The static index lives across instances, and
 * -1 means it has not been set, so it is filled from maxAvailableMap. The loop stops once the last
 * map is reached and does nothing while a race is running.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialNextMap : TutorialBase
{
	IEnumerator WaitForEndOfRace() {
		while (Race.IsRace()) yield return null;
	}

	static int _currentMapIndex = -1;

	protected override IEnumerator Activate()
	{
		yield return StartCoroutine(WaitForScreen<MapScreen>());
		var screen = ScreenController.instance.GetScreen<MapScreen>();
		var maxMap = screen.mapSelector.maps.Count - 1;

		if (_currentMapIndex < 0) {
			_currentMapIndex = screen.mapSelector.maxAvailableMap;
		}
		while (_currentMapIndex < maxMap) {
			yield return StartCoroutine(WaitForScreenOrRace<MapScreen>());
			if (Race.IsRace()) {
				yield return WaitForEndOfRace();
			}
			else {
				yield return new WaitForSeconds(0.5f);
				var idx = screen.mapSelector.maxAvailableMap;
				if (idx > _currentMapIndex) {
					screen.mapSelector.maps[idx].SetInitPin();
					// Each map skipped adds 2 s to the move. Going from index 1 to index 3 gives a
					// 4 s delay, and the coroutine waits that long before checking again.
					var delay = (idx - _currentMapIndex) * 2.0f;
					screen.mapSelector.GotoPage(idx, delay);
					screen.mapSelector.maps[idx].SelectPinByMode(MapPin.GameMode.Story);
					_currentMapIndex = idx;
					MapScreen.initialSwipe = true;
					yield return new WaitForSeconds(delay);
				}
				yield return null;
			}
		}
	}
}
