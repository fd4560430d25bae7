using System.Collections.Generic;
using UnityEngine;

// Shows the icon of the car's class; a class with no icon (All when cleared) shows none.
public class CarClassLabel : MonoBehaviour
{
	[System.Serializable]
	public class ClassIcon
	{
		public InfoCarData.CarClass carClass;
		public UIWidget icon;
	}

	public List<ClassIcon> icons = new List<ClassIcon>();

	InfoCarData.CarClass _carClass = InfoCarData.CarClass.All;

	public InfoCarData.CarClass carClass
	{
		get { return _carClass; }
		set
		{
			_carClass = value;
			foreach (var icon in icons)
				icon.icon.gameObject.SetActive(icon.carClass == value);
		}
	}
}
