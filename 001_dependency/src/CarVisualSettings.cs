/*
 * Per-car presets, paints, wheel paints and decal sets are loaded from Resources by car name and
 * kept in a static cache until CleanupSettingsCache. A missing asset can be replaced by a built
 * default with two presets and two paints. InitCustomForCar adds the custom preset, paint and
 * decal set under Settings.customPresetId, then overwrites them from the profile.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarVisualSettings : MonoBehaviour
{
	public List<CarVisualPreset> Presets = new List<CarVisualPreset>();
	public List<CarPaintDesc> Paints = new List<CarPaintDesc>();
	public List<CarWheelPaintDesc> WheelPaints = new List<CarWheelPaintDesc>();
	public List<CarDecalLayers> DecalSets = new List<CarDecalLayers>();
	public Texture2D ambientOcclusion;

	public int PaintId = 1;
	public int WheelPaintId;
	public int DecalsId;

	static readonly Dictionary<string, CarVisualSettings> cache = new Dictionary<string, CarVisualSettings>();

	public CarPaintDesc Paint
	{
		get { return Paints.Get(PaintId); }
	}

	public CarWheelPaintDesc WheelPaint
	{
		// Missing wheel paints and decal sets fall back to fresh defaults that are not stored;
		// only CustomDecalSet keeps the set it creates.
		get { return WheelPaints.Find(w => w.Id == WheelPaintId) ?? new CarWheelPaintDesc(); }
	}

	public CarDecalLayers DecalSet
	{
		get { return DecalSets.Find(d => d.Id == DecalsId) ?? CarDecalLayers.Create(DecalsId); }
	}

	public CarDecalLayers CustomDecalSet
	{
		get
		{
			var set = DecalSets.Find(d => d.Id == Settings.customPresetId);
			if (set == null)
				DecalSets.Add(set = CarDecalLayers.Create(Settings.customPresetId));
			return set;
		}
	}

	public static CarVisualSettings LoadSettingsByCarName(string carName, bool createDefault = false)
	{
		CarVisualSettings settings;
		// A cached object that was destroyed fails Unity's null check and is loaded again.
		if (cache.TryGetValue(carName, out settings) && settings)
			return settings;
		settings = Resources.Load<CarVisualSettings>("CarVisualSettings/" + carName);
		// Without createDefault a missing asset returns null and nothing is cached.
		if (!settings && createDefault)
		{
			settings = new GameObject(carName).AddComponent<CarVisualSettings>();
			settings.Presets.Add(new CarVisualPreset { Id = 1, PaintId = 1 });
			settings.Presets.Add(new CarVisualPreset { Id = 2, PaintId = 2, RaceOnly = true });
			settings.Paints.Add(CarPaintDesc.Create(1));
			settings.Paints.Add(CarPaintDesc.Create(2));
		}
		if (settings)
			cache[carName] = settings;
		return settings;
	}

	public static void CleanupSettingsCache()
	{
		cache.Clear();
	}

	public CarVisualPreset GetPresetById(int id)
	{
		return Presets.Get(id);
	}

	public CarPaintDesc GetCarPaintById(int id)
	{
		return Paints.Get(id);
	}

	// The custom preset takes the ids of the car's saved custom look (first the preset the car shows), and
	// the custom paint the colour and coat bought for it.
	public void InitCustomForCar(string carName)
	{
		var car = Settings.Instance.GetMyCar(carName);
		var preset = GetPresetById(Settings.customPresetId);
		if (preset == null)
		{
			// The seed is the preset the car shows, or the first preset when the car isn't owned
			// or that id is missing; an empty Presets list throws here.
			var original = (car != null ? GetPresetById(car.PaintId) : null) ?? Presets[0];
			Presets.Add(preset = new CarVisualPreset { Id = Settings.customPresetId, PaintId = original.PaintId, WheelPaintId = original.WheelPaintId, DecalSetId = original.DecalSetId });
		}
		var paint = GetCarPaintById(Settings.customPresetId);
		if (paint == null)
		{
			paint = CarPaintDesc.Create(Settings.customPresetId);
			// The palette is cloned, so editing the custom colour leaves the source paint's array
			// unchanged.
			paint.palette = (Color[])(GetCarPaintById(preset.PaintId) ?? Paints[0]).palette.Clone();
			Paints.Add(paint);
		}
		// Reading the property creates the custom decal set if it is missing; GetType only
		// discards the value.
		CustomDecalSet.GetType();
		if (car == null)
			return;
		// The first time, the profile records the seeded ids, so the copies below change nothing.
		if (car.CustomPresetInfo == null)
			car.CustomPresetInfo = new NetworkModel.CustomPaintInfo(preset.PaintId, preset.WheelPaintId, preset.DecalSetId, car.PaintId);
		preset.PaintId = car.CustomPresetInfo.PaintId;
		preset.WheelPaintId = car.CustomPresetInfo.WheelPaintId;
		preset.DecalSetId = car.CustomPresetInfo.DecalSetId;
		if (car.CustomPaint != null)
		{
			// Only the first palette entry takes the bought colour, with its components converted
			// to float.
			paint.palette[0] = new Color((float)car.CustomPaint.R, (float)car.CustomPaint.G, (float)car.CustomPaint.B, (float)car.CustomPaint.A);
			paint.clearCoatType = (ClearCoatType)car.CustomPaint.Material;
		}
	}

	public void ChangeCustomPaint(int paintId)
	{
		// Assumes the custom preset exists, as InitCustomForCar ensures.
		GetPresetById(Settings.customPresetId).PaintId = paintId;
	}

	public void ChangeCustomDecalSet(int decalSetId)
	{
		GetPresetById(Settings.customPresetId).DecalSetId = decalSetId;
	}

	public void UnloadResources()
	{
	}
}
