/*
 * Screen where the player picks needCards prize cards and then collects them. Update recounts the
 * selected cards every frame and updates the prompt. Once enough are picked, it shows the next
 * button and disables the card colliders so no more can be chosen. GetRewards applies each
 * selected card's rewards and passes 2 to PopScreen.
 */
using UnityEngine;
using System.Collections.Generic;

public class PrizeCardScreen : IScreen {
	
	public List<PrizeCard> prizeCards = new List<PrizeCard>();
	[System.NonSerialized]
	public int needCards = 2;
	
	public UILabel title;
	public UIButton nextBtn;
	
	string allLabel;
	string leftLabel1;
	string leftLabelN;
	
	public List<PrizeCard> selectedCards {
		get {
			List<PrizeCard> list = new List<PrizeCard> ();
			foreach (PrizeCard card in prizeCards)
				if (card.seleted)
					list.Add (card);
			return list;
		}
	}
	
	void OnEnable () {
		// Clearing first keeps a single GetRewards handler however often the screen is re-enabled.
		nextBtn.onClick.Clear ();
		nextBtn.onClick.Add (new EventDelegate (this, "GetRewards"));
		allLabel = LocaleContainer.Process ("Please, push OK button");
		leftLabel1 = "Please, select {0} card...";
		leftLabelN = "Please, select {0} cards...";
		Update ();
	}
	
	void Update () {
		int selected = selectedCards.Count;
		int needSelect = needCards - selected;
		bool all = needSelect <= 0;

		title.text = !all ? string.Format (needSelect > 1 ? leftLabelN : leftLabel1, needSelect) : allLabel;
		
		nextBtn.gameObject.SetActive (all);
		
		foreach (PrizeCard card in prizeCards)
			card.cover.GetComponent<Collider>().enabled = !all;
	}
	
	void GetRewards () {
		foreach (PrizeCard card in selectedCards)
			LevelData.ApplyRewards (card.rewards);
		ScreenController.instance.PopScreen (2);
	}
}
