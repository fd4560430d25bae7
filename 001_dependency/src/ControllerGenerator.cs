using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Makes a copy of its controller prefab for each race car it applies to (player cars, opponents
/// or both), named after the car's driver.
/// </summary>
public class ControllerGenerator : MonoBehaviour
{
	public CarController prefab;
	public bool forPlayer;
	public bool forOpponents = true;

	public void Generate(ref List<CarController> controllers, Transform parent)
	{
		foreach (var car in Race.Instance.cars)
			GenerateFor(car, ref controllers, parent);
	}

	public void GenerateFor(CarDragRace car, ref List<CarController> controllers, Transform parent)
	{
		if (!car || (car.isPlayerCar ? !forPlayer : !forOpponents))
			return;
		var ctrl = Instantiate(prefab.gameObject, parent).GetComponent<CarController>();
		ctrl.carName = car.driverName;
		ctrl.IsGenerated = true;
		controllers.Add(ctrl);
	}
}
