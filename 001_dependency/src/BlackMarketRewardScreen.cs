/*
 * Reveals black market or quest rewards inside prize boxes. Repaint picks the box list sized to
 * the rewards, resets its boxes, shows the group for screenType, restarts the Show coroutine and
 * fills the price labels. Show blocks input, opens boxes one by one (or in two rows above five
 * rewards) and waits on a popup for each blueprint. Repaint and Show read rewards and pack, so
 * both must be set before Repaint, as SetQuestReward does.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BlackMarketRewardScreen : IScreen
{
	public bool forTutor;
	[NonSerialized]
	public BlackMarketPack pack;

	public enum ScreenType
	{
		BlackMarketReward,
		QuestReward,
	}

	[Serializable]
	public class RewardList
	{
		public GameObject root;
		public List<UndegroundPrizeBox> boxList;
	}
	
	[NonSerialized]
	public List<Reward> rewards = new List<Reward>();
	public List<RewardList> rewardList = new List<RewardList>();
	public ScreenType screenType;

	[Header("Groups")]
	public List<UIWidget> groupBlackMarket;
	public List<UIWidget> groupQuestReward;

	[Header("Labels")]
	public UILabel moneyTxt;
	public UILabel moneyTxtGold;
	public UILabel countAgainTxt;
	public UILabel countBoxTxt;
	
	public UILabel questDescription;
	public UILabel questProgress;
	
	[Header("Buttons")]
	public UIButton btnAgain;
	public UIButton btnComplete;

	CarInfoDesk carInfodesk
	{
		get
		{
			return CarInfoDesk.Instance;
		}
	}
	
	public bool isPlaying { get; private set; }

	public event Action<BlackMarketPack> OnAgainBtnClick;
	public event Action OnFinishAnim;

	/// <summary>
	/// Uses the first list whose box count equals the reward count, otherwise the first list; e.g.
	/// 3 rewards with lists of 1, 3 and 10 boxes use the 3-box list.
	/// </summary>
	private List<UndegroundPrizeBox> boxList
	{
		get
		{
			for (var i = 0; i < rewardList.Count; i++)
			{
				if (rewardList[i].boxList.Count == rewards.Count)
					return rewardList[i].boxList;
			}
			return rewardList[0].boxList;
		}
	}

	float animTime = 0.5f;

	private void Awake()
	{
		btnComplete.AddOnClick(new EventDelegate(() => onCompleteClick()));
	}

	private void onCompleteClick()
	{
		var screens = ScreenController.instance;
		// Returns to the map screen if it is stacked, otherwise to the garage, then pushes the
		// upgrade screen.
		if (screens.ScreenInStack<MapScreen>())
		{
			screens.PopScreenTo<MapScreen>();
		}
		else
		{
			screens.PopScreenTo<GarageMenu>();
		}
		
		screens.PushScreen<UpgradeScreen>(true, true);
	}

	void Start()
	{
		btnAgain.AddOnClick(new EventDelegate(onAgainBtnClick));
	}

	private void OnDisable()
	{
		if (gameObject.activeSelf && gameObject.activeInHierarchy)
			foreach (var obj in rewardList)
			{
				foreach (var b in obj.boxList)
				{
					b.Deactivate();
				}
			}
	}

	IEnumerator Show()
	{
		// An empty list returns before isPlaying is set or input is touched.
		if (rewards.Count == 0)
		{
			Debug.LogError("rewards list is empty!");
			yield break;
		}

		isPlaying = true;

		ScreenInputSupport.SetInput(this, false);

		// The labels are filled one frame after the reveal starts.
		yield return null;
		if (pack != null)
		{
			countAgainTxt.text = String.Format("x{0}", pack.showCratesCount);
			countBoxTxt.text = String.Format("x{0}", pack.count);
		}
		yield return new WaitForSeconds(0.1f);

		if (rewards.Count == 1)
		{
			boxList[0].reward = rewards[0];
			boxList[0].Open();
			yield return StartCoroutine(ShowBlueprintPopUp(boxList[0].reward, IsCollectedAllBlueprints(boxList[0].reward)));
		}
		else
		{
			if (rewards.Count > 5)
			{
				yield return StartCoroutine(showManyCards());
			}
			else
			{
				yield return StartCoroutine(showCards());
			}

			// After the reveal, the popup for a completed blueprint set is shown again with
			// allCollected true, since the per-box popups pass false.
			var collectedReward = boxList.Find(b => IsCollectedAllBlueprints(b.reward));
			if (collectedReward != null)
			{
				yield return new WaitForSeconds(animTime);
				yield return StartCoroutine(ShowBlueprintPopUp(collectedReward.reward, true));
			}
		}
		yield return null;
		// With forTutor set, input is left disabled.
		if (!forTutor) {
			ScreenInputSupport.SetInput(this, true);
		}
		isPlaying = false;
		if (OnFinishAnim != null)
			OnFinishAnim();
	}

	public override void OnLoseFocus()
	{
		base.OnLoseFocus();
		if (carInfodesk)
		{
			carInfodesk.backButton.isEnabled = true;
		}
	}

	IEnumerator showCards()
	{
		for (var i = 0; i < rewards.Count; i++)	{
			boxList[i].reward = rewards[i];
			boxList[i].Open();
			yield return StartCoroutine(ShowBlueprintPopUp(boxList[i].reward, false));
			yield return new WaitForSeconds(animTime);

		}
	}

	IEnumerator showManyCards()
	{
		// Boxes are shown in two rows, pairing box i with box i + half. E.g. 7 rewards give a half
		// of 4, pairing 0-4, 1-5 and 2-6 and leaving 3 alone.
		var delimeter = (rewards.Count + 1) / 2;

		for (var i = 0; i < delimeter; i++)
		{
			boxList[i].reward = rewards[i];
			boxList[i].Open();
			yield return StartCoroutine(ShowBlueprintPopUp(boxList[i].reward, false));

			var nextRowIndex = i + delimeter;
			if (nextRowIndex < rewards.Count)
			{
				boxList[nextRowIndex].reward = rewards[nextRowIndex];
				boxList[nextRowIndex].Open();
			}
			yield return new WaitForSeconds(animTime);
			if (nextRowIndex < rewards.Count)
				yield return StartCoroutine(ShowBlueprintPopUp(boxList[nextRowIndex].reward, false));
		}
	}

	IEnumerator ShowBlueprintPopUp(Reward reward, bool allCollected)
	{
		// Other reward types finish at once without waiting.
		if (reward.type == Reward.Type.Blueprint) 
		{
			var blackmarketWinPopUp = ScreenController.instance.PushPopup<BlackMarketWinPopUp>();
			blackmarketWinPopUp.Show(reward, allCollected);
			// Polls once per frame until the popup reports it is no longer showed.
			while (blackmarketWinPopUp.isShowed)
			{
				yield return null;	
			}
			// Outside a tutorial, input is switched off again after each popup, so the reveal
			// cannot be interrupted until Show finishes; in a tutorial its steps set the input.
			if (!forTutor)
				ScreenInputSupport.SetInput(this, false);
		}
	}

	private bool IsCollectedAllBlueprints(Reward reward)
	{
		return reward.type == Reward.Type.Blueprint && CarBlueprints.IsAllPartsCollected(reward.carName);
	} 

	void onAgainBtnClick()
	{
		if (pack == null)
			return;

		// The copy asks for showCratesCount crates, the amount shown on the Again label.
		var p = BlackMarketPack.Copy(pack);
		p.count = pack.showCratesCount;

		if (OnAgainBtnClick != null)
			OnAgainBtnClick(p);
	}
	
	public void Repaint()
	{
		foreach (var box in boxList)
		{
			box.CloseBluePrint();
		}
	
		foreach (var list in rewardList)
		{
			list.root.SetActive(list.boxList == boxList);
		}
		
		// Every reward is assigned before the empty check, and already opened boxes are closed so
		// Show can open them again.
		for (int i = 0; i < rewards.Count; i++)
		{
			boxList[i].reward = rewards[i];

			if (boxList[i].opened)
				boxList[i].CloseBox();
		}

		if (rewards.Count == 0)
		{
			Debug.LogError("rewards.Count is 0!!!");
			return;
		}

		groupBlackMarket.ForEach(a =>
		{
			a.gameObject.SetActive(screenType == ScreenType.BlackMarketReward);
		});

		groupQuestReward.ForEach(a =>
		{
			a.gameObject.SetActive(screenType == ScreenType.QuestReward);
		});
		
		// Stops an earlier reveal so that two Show runs don't drive the same boxes.
		StopAllCoroutines();
		StartCoroutine(Show());

		if (pack != null)
		{
			// Common prices map to the iron pack and any other currency to platinum.
			BlackMarketScreen.selectPackOnStart = pack.priceType == Money.Type.Common
													? BlackMarketScreen.PackType.IronPack
													: BlackMarketScreen.PackType.PlatinumPack;
			
			moneyTxt.gameObject.SetActive(pack.priceType == Money.Type.Common);
			if (pack.priceType == Money.Type.Common)
			{
				moneyTxt.text = pack.price.ToString(" ", false);
			}

			moneyTxtGold.gameObject.SetActive(pack.priceType == Money.Type.Premium);
			if (pack.priceType == Money.Type.Premium)
			{
				moneyTxtGold.text = pack.price.ToString(" ", true);
			}
		}
	}

	void OnValidate()
	{
		moneyTxt.MustBeNotNull("moneyTxt is null!");
		btnAgain.MustBeNotNull("btnAgain is null!");
		btnComplete.MustBeNotNull("btnComplete is null!");
		countAgainTxt.MustBeNotNull("countAgainTxt is null!");
		countBoxTxt.MustBeNotNull("countBoxTxt is null!");
	}

	public override void OnPop()
	{
		base.OnPop();
		// forTutor lasts only until the screen is popped.
		forTutor = false;
	}

	public void SetQuestReward(DailyQuest quest)
	{
		questDescription.text = quest.questDescription;
		questProgress.text = string.Format("{0}/{1}", quest.GetNumberEvents(), quest.count);
		screenType = ScreenType.QuestReward;
		// Only upgrade-card rewards are shown. A null pack leaves the crate count and price labels
		// unchanged and makes Again do nothing.
		rewards = quest.rewards.FindAll(a => a.IsUpgradeCard);
		pack = null;
		Repaint();
	}

	[ContextMenu("Execute")]
	private void Execute()
	{
		// Editor helper that fills empty or missing box lists from each root's child
		// UndegroundPrizeBox components.
		foreach (var obj in rewardList)
		{
			if (obj.boxList == null || obj.boxList.Count == 0)
				obj.boxList = new List<UndegroundPrizeBox>(obj.root.GetComponentsInChildren<UndegroundPrizeBox>());
		}
	}
}
