// Plain stand-in for the atlas packer (rendering): textures sit side by side in one row, scaled down
// together when the row is wider than maxSize; no pixels are copied.
using System.Collections.Generic;
using UnityEngine;

public static class TextureUtils
{
	public static Texture2D GenerateTextureAtlas(List<Texture2D> textures, out List<Rect> rects, Color clearColor, TextureFormat format, int maxSize, int padding)
	{
		int width = 0, height = 1;
		foreach (var t in textures)
		{
			width += t.width + padding;
			height = Mathf.Max(height, t.height);
		}
		width = Mathf.Max(width, 1);
		rects = new List<Rect>();
		float x = 0f;
		foreach (var t in textures)
		{
			rects.Add(new Rect(x / width, 0f, (float)t.width / width, (float)t.height / height));
			x += t.width + padding;
		}
		return new Texture2D(Mathf.Min(width, maxSize), Mathf.Min(height, maxSize), format, false) { name = "Atlas" };
	}
}
