/*
 * Shows or hides each booster icon in the list by whether its type is in the installed container.
 * With fakeFirstOpponentIcon set, the first icon in the list is shown regardless.
 */
using UnityEngine;
using System.Collections.Generic;

public class CarBooster : MonoBehaviour {
	[SerializeField]
	private List<UndergroundScreen.BoosterIcon> boosters = new List<UndergroundScreen.BoosterIcon>();
	
	public void SetBoosters (BoosterData.BoostersContainer boostersInstalled, bool fakeFirstOpponentIcon = false) {
		for (int i = 0; i < boosters.Count; i++) {
			UndergroundScreen.BoosterIcon bi = boosters[i];
			bi.icon.gameObject.SetActive (boostersInstalled.Contains (bi.type) || (i == 0 && fakeFirstOpponentIcon));
		}
	}
}
