// Plain stand-in for the car thumbnail renderer: a thumbnail is a blank texture named after the car
// and its paint preset, made once and kept until the level unloads.
using System;
using System.Collections.Generic;
using UnityEngine;

public class CarThumbnails
{
	readonly Dictionary<string, Texture2D> cache = new Dictionary<string, Texture2D>();

	public static string ToTexName(string carName, int presetId)
	{
		return carName + "_" + presetId;
	}

	public void GetThumbnailForCar(string carName, int presetId, Action<Texture2D> done)
	{
		var name = ToTexName(carName, presetId);
		Texture2D tex;
		if (!cache.TryGetValue(name, out tex) || !tex)
		{
			tex = new Texture2D(256, 128);
			tex.name = name;
			cache[name] = tex;
		}
		done(tex);
	}

	public void OnLevelUnload()
	{
		cache.Clear();
	}
}
