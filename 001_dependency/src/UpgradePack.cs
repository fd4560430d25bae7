/*
 * Shop item: its car class, its price and its rewards, which UpgradeShop filters, charges and
 * applies.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradePack : MonoBehaviour
{
	public InfoCarData.CarClass carClass;
	public Money price = new Money();
	public List<Reward> rewards = new List<Reward>();
}
