/*
 * Gas settings and the per-race gas charge; the gas amount itself lives in the profile inventory,
 * and each change is saved.
 */
using System;
using UnityEngine;

[Serializable]
public class GasData
{
	public float baseGasAmount = 10;
	public int maxGasAmount = 10;
	public int gasPerRace = 1;

	static bool gasSpended;

	static NetworkModel.Inventory inventory
	{
		get { return Settings.Instance.profile.Inventory; }
	}

	public int GetAmount()
	{
		return inventory.Gas;
	}

	public int GetAmountInt()
	{
		return GetAmount();
	}

	public void RefillGas()
	{
		// Refill never lowers the gas: with max 10 and 2 extra slots, 3 becomes 12 and 15 stays
		// 15.
		inventory.Gas = Mathf.Max(inventory.Gas, maxGasAmount + inventory.AdditionalGasSlots);
		Settings.Instance.SaveProfile();
	}

	public static bool SpendGasForRace()
	{
		// Once gas is charged, later calls succeed for free until ResetGasSpendedState.
		if (gasSpended)
			return true;
		var data = InfoCarData.instance.gasData;
		if (inventory.Gas < data.gasPerRace)
			return false;
		inventory.Gas -= data.gasPerRace;
		gasSpended = true;
		Settings.Instance.SaveProfile();
		return true;
	}

	public static void ResetGasSpendedState()
	{
		gasSpended = false;
	}
}
