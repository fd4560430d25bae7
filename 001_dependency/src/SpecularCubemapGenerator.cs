// Plain stand-in for the specular cubemap baker (rendering): one blank cubemap per parameter set, shared
// through a cache.
using System.Collections.Generic;
using UnityEngine;

public static class SpecularCubemapGenerator
{
	static readonly Dictionary<string, Cubemap> cache = new Dictionary<string, Cubemap>();

	public static Cubemap GenerateWithCache(Color color1, float shininess1, Color color2, float shininess2, bool mipmaps)
	{
		string key = color1 + "|" + shininess1 + "|" + color2 + "|" + shininess2;
		Cubemap cubemap;
		if (!cache.TryGetValue(key, out cubemap) || cubemap == null)
			cache[key] = cubemap = new Cubemap { name = key };
		return cubemap;
	}

	public static void RemoveFromCache(Cubemap cubemap)
	{
		if (cubemap == null)
			return;
		foreach (var pair in new List<KeyValuePair<string, Cubemap>>(cache))
			if (pair.Value == cubemap)
				cache.Remove(pair.Key);
	}
}
