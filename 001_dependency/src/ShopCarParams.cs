/*
 * Shows the stock and maximum ratings, the class and the parameter view for a named car. Each
 * SetCar or enable restarts a coroutine that clears the display, fills the ratings and class from
 * InfoCarData and then loads the car prefab asynchronously. The prefab is instantiated just long
 * enough to read its Car description, with race upgrades applied when isRaceCar is set, and the
 * instance is then destroyed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PelvaLix;

public class ShopCarParams : MonoBehaviour {
	public string carName  {
		get;
		protected set;
	}

	[SerializeField]
	private CarParamsView carParams;
	[SerializeField]
	private CarRaitingLabel stockRaiting;
	[SerializeField]
	private CarRaitingLabel maxRaiting;
	
	[SerializeField]
	private bool isRaceCar;
	
	[SerializeField]
	private List<CarClassLabel> classLabels = new List<CarClassLabel>();
	
	/// <summary>
	/// While the object is inactive, only the name is stored. OnEnable applies it later.
	/// </summary>
	public void SetCar(string name) {
		carName = name;
		if(gameObject.activeInHierarchy) {
			StopAllCoroutines();
			StartCoroutine(_Update());
		}
	}
	
	void OnEnable() {

		// Stopping earlier runs keeps an older load from writing its results after a newer one.
		StopAllCoroutines();
		StartCoroutine(_Update());
	}
	
	/// <summary>
	/// CarClass.All serves as the cleared class value.
	/// </summary>
	void Clear() {
		carParams.carDesc = null;
		foreach(var lbl in classLabels) {
			lbl.carClass = InfoCarData.CarClass.All;
		}
		stockRaiting.rating = 0;
		if(maxRaiting) {
			maxRaiting.rating = 0;
		}
	}
	
	IEnumerator _Update() {
		Clear();
		if(carName != string.Empty ) {
			var carData = InfoCarData.instance.CarInfoByName(carName);
			// An unknown car leaves the display cleared.
			if(carData == null) {
				yield break;
			}
			foreach(var lbl in classLabels) {
				lbl.carClass = carData.carClass;
			}
			stockRaiting.rating = isRaceCar ? carData.raceRaiting.stockRaiting : carData.defaultRaiting.stockRaiting;
			if(maxRaiting) {
				maxRaiting.rating = isRaceCar ? carData.raceRaiting.maxRaiting : carData.defaultRaiting.maxRaiting;
			}
			yield return StartCoroutine(GameAssetLoader.Instance.
					LoadPelvaLixAsync(carName, (lcar) => {
						if(lcar) {
							// The instance exists only so its Car can be read, and it is destroyed
							// at the end of this callback.
							GameObject go = GameObject.Instantiate(lcar, Vector3.zero, Quaternion.identity) as GameObject;

							Car car = go == null ? null : go.GetComponent<Car>();
							car.name = carName;
							if(go) {
								go.SetActive(true);
							}
							carParams.carDesc = car;
							if (isRaceCar) {
									// Applies an empty upgrade list in race mode, and the
									// resulting description replaces the car's own.
									var ul = new UpgradeData2.UpgradeList(false);
									ul.raceMod = true;
									var res =UpgradeData2.ApplyUpgrades(car, ul, null);
								car.SetCarDesc(res.carDescr);
							}
							carParams.newCarDesc = car;
							carParams.Repaint();
							GameObject.Destroy(go);
						}
					}));
		}
	}

	public void Show(bool state) {
		carParams.gameObject.SetActive(state);
	}
}
