using UnityEngine;

// The garage car: shows the current car with its custom preset restored from the profile.
public class CarShower : MonoBehaviour
{
	public static readonly SingletonesHolder<CarShower> holder = new SingletonesHolder<CarShower>();

	public CarVisual carVisual;
	public Texture2D thumbnail;

	void Awake()
	{
		holder.Register(this);
	}

	void OnDestroy()
	{
		holder.Unregister(this);
	}

	void Start()
	{
		var car = Settings.Instance.currentCar;
		carVisual.settings.InitCustomForCar(car.Model);
		carVisual.ApplyPreset(car.PaintId);
	}

	// Thumbnails are art: the new one is a blank placeholder.
	public void GenerateThumbnalIfNeeded()
	{
		var info = Settings.Instance.currentCar.CustomPresetInfo;
		if (info != null && info.NeedGenerateThumbnail)
		{
			thumbnail = new Texture2D(128, 128) { name = Settings.Instance.currentCar.Model };
			info.NeedGenerateThumbnail = false;
		}
	}
}
