/*
 * A serializable crate pack holds a price, a currency, a crate count and a display count, and Copy
 * duplicates it field by field; a component holds four configured packs.
 */
using System;
using UnityEngine;

[Serializable]
public class BlackMarketPack {
		
	public Money.Type priceType;
	public Money price;
	public int count;
		
	public int showCratesCount { get; set; }
		
	public static BlackMarketPack Copy(BlackMarketPack pack)	{
		var newP = new BlackMarketPack();
		newP.price = pack.price;
		newP.priceType = pack.priceType;
		newP.count = pack.count;
		newP.showCratesCount = pack.showCratesCount;
		return newP;
	}
}

public class BlackMarketPacks : MonoBehaviour
{
    public BlackMarketPack ironX1;
    public BlackMarketPack ironX10;
    public BlackMarketPack platinumX1;
    public BlackMarketPack platinumX10;
}
