using System.Collections.Generic;
using UnityEngine;

// Custom paint prices per car; a car not listed pays the default price.
public class PaintPrice : MonoBehaviour
{
	[System.Serializable]
	public class MaterialPrice
	{
		public ClearCoatType material;
		public Money price = new Money();
	}

	[System.Serializable]
	public class CarPrice
	{
		public string carName;
		public Money customPrice = new Money();
		public List<MaterialPrice> materialPrices = new List<MaterialPrice>();
	}

	public CarPrice defaultPrice = new CarPrice();
	public List<CarPrice> prices = new List<CarPrice>();

	public CarPrice GetPriceByName(string carName)
	{
		return prices.Find(p => p.carName == carName) ?? defaultPrice;
	}
}
