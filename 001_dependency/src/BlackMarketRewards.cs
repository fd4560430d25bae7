/*
 * Component holding a serialized reward list, with its count and indexed access.
 */
using System.Collections.Generic;
using UnityEngine;

[DisallowMultipleComponent()]
public class BlackMarketRewards : MonoBehaviour
{
	[SerializeField]
	public List<Reward> rewards;

	public int Count
	{
		get
		{
			return rewards.Count;
		}
	}

	public Reward Get(int index)
	{
		return rewards[index];
	}
}
