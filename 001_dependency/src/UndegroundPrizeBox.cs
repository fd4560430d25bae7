/*
 * Prize box that drives an Animator from its reward and lock state. Repaint sets the locked,
 * money, premium, part and opened parameters and fills the matching label or upgrade part view.
 * Blueprint rewards skip Repaint and are shown only through the blueprint_gold or blueprint_silver
 * flag that Open sets. Clicks raise onClick only while the box is neither opened nor locked.
 * CloseBox, CloseBluePrint, HidePrize, OpenIt and Deactivate move the animation between its idle,
 * open, hidden and locked states.
 */
using UnityEngine;
using System.Collections.Generic;

public class UndegroundPrizeBox : MonoBehaviourCached
{
    public Animator animator;

    public UpgradePart upgradePart;
    public UILabel moneyLabel;
    public UILabel premiumLabel;
	
	public GameObject buttonSelect;
	
	public bool opened;

    Reward _reward;
    public Reward reward
    {
        get { return _reward; }
        set
        {
            // Only a different reward resets the box: it snaps to idle with no blend, is marked
            // closed and is repainted. Assigning the same reward changes nothing.
            if (_reward != value)
            {
                _reward = value;
                animator.CrossFade("idle", 0f);
                opened = false;
                Repaint();
            }
        }
    }

    bool _locked;
    public bool locked
    {
        get { return _locked; }
        set
        {
            // Unlike reward, every assignment repaints, even when the value is unchanged.
            _locked = value;
            Repaint();
        }
    }

    [System.NonSerialized]
    public List<EventDelegate> onClick = new List<EventDelegate>();

    public void CloseBox()
    {
        opened = false;
        CloseBluePrint();
        animator.SetBool("showBox", true);
        animator.SetBool("pressed", false);
        animator.SetBool("opened", false);
        animator.SetTrigger("hide");
    }
    public void CloseBluePrint()
    {
        // Animator parameters are touched only while the object is active in the hierarchy; opened
        // is cleared in any case.
        if (cachedGameObject.activeSelf && cachedGameObject.activeInHierarchy)
        {
            // Both flags are cleared, whichever one Open set.
            ShowBluePrint(false, true);
            ShowBluePrint(false, false);
            animator.SetBool("pressed", false);
            animator.SetBool("opened", false);
            animator.CrossFade("idle", 0f);
        }
        opened = false;
    }

    public void HidePrize()
    {
        animator.SetBool("showBox", false);
        animator.SetTrigger("hide");
    }

    void Awake()
    {
        // Setting Animator.logWarnings to false stops the Animator logging its warnings.
        animator.logWarnings = false;
    }

    void OnEnable()
    {
        Repaint();
    }

    void Repaint()
    {
        if (_reward != null && _reward.type == Reward.Type.Blueprint)
            return;
        // Locked shows only while the box is not opened, so an opened box never shows as locked.
        animator.SetBool("locked", _locked && !opened);

        animator.SetBool("money", _reward != null && _reward.type == Reward.Type.Money);
        animator.SetBool("premium", _reward != null && _reward.type == Reward.Type.Premium);
        animator.SetBool("part", _reward != null && (_reward.type == Reward.Type.UpgradeCard
            || _reward.type == Reward.Type.UpgradeCardRandom
            || _reward.type == Reward.Type.UpgradeCardRandomCategory
            || _reward.type == Reward.Type.UpgradeCardRandomGrade
            || _reward.type == Reward.Type.UpgradePart));

        animator.SetBool("opened", opened);

        if (_reward != null)
        {
            switch (_reward.type)
            {
                case Reward.Type.Money:
                    // The amount is cast through float to double and placed in the first Money
                    // slot; premium goes in the second slot below.
                    moneyLabel.text = new Money((double)(float)_reward.money, 0).ToString(" ", true);
                    break;
                case Reward.Type.Premium:
                    premiumLabel.text = new Money(0, (double)(float)_reward.premium).ToString(" ", true);
                    break;
                case Reward.Type.UpgradeCard:
                case Reward.Type.UpgradePart:
                    upgradePart.carClass = _reward.carClass;
                    upgradePart.category = _reward.upgradeCategory;
                    upgradePart.grade = _reward.upgradeGrade;
                    upgradePart.Repaint();
                    break;
                case Reward.Type.UpgradeCardRandom:
                case Reward.Type.UpgradeCardRandomCategory:
                case Reward.Type.UpgradeCardRandomGrade:
                    upgradePart.carClass = _reward.carClass;
                    // Random card types take category and grade from randomUpgradeCard, while the
                    // car class still comes from the reward itself.
                    upgradePart.category = _reward.randomUpgradeCard.upgradeCategory;
                    upgradePart.grade = _reward.randomUpgradeCard.upgradeGrade;
                    upgradePart.Repaint();
                    break;
            }
        }
    }

    public void Open()
    {
        animator.logWarnings = false;
        opened = true;
        if (_reward != null && _reward.type == Reward.Type.Blueprint)
        {
            // Blueprints leave the locked, pressed and opened parameters alone and only raise the
            // gold or silver flag.
            ShowBluePrint(true, _reward.isGoldBluePrint);
        }
        else
        {
            animator.SetBool("locked", false);
            animator.SetBool("pressed", true);
            animator.SetBool("opened", true);
        }
    }
    void ShowBluePrint(bool state, bool gold)
    {
        if (cachedGameObject.activeSelf && cachedGameObject.activeInHierarchy)
        {
            string param = gold ? "blueprint_gold" : "blueprint_silver";
            animator.SetBool(param, state);
        }
    }
    void OnPress(bool state)
    {
    }

    void OnClick()
    {
        // Clicks on an opened or locked box are ignored.
        if (!opened && !_locked)
            EventDelegate.Execute(onClick);
    }

    public void OpenIt()
    {
        animator.SetBool("hide", false);
        animator.SetBool("opened", true);
        opened = true;
    }
    public void Deactivate()
    {
        animator.SetBool("opened", false);
        animator.SetBool("pressed", false);
        animator.SetBool("locked", true);
        // Three manual 0.1 s Animator steps advance it 0.3 s at once, so the locked state applies
        // without waiting for frames.
        animator.Update(0.1f);
        animator.Update(0.1f);
        animator.Update(0.1f);
        opened = false;
    }
}
