/*
 * Card whose label lists its rewards, one per line, rebuilt on every enable. Clicking the cover
 * plays its Animation and sets seleted, which PrizeCardScreen reads.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrizeCard : MonoBehaviour {
	public UIButton cover;
	public UILabel label;
	[System.NonSerialized]
	public bool seleted;
	
	public List<Reward> rewards;
	
	void Awake () {
		cover.onClick.Add (new EventDelegate (this, "OnClick"));
	}
	
	void OnEnable () {
		label.text = string.Empty;
		foreach (Reward reward in rewards)
			label.text += reward.ToString () + "\n";
	}
	
	void OnClick () {
		GetComponent<Animation> ().Play ();
		seleted = true;
	}
}
