/*
 * Packs a mesh's vertex colours into raw bytes and back, four bytes per vertex in r, g, b, a
 * order.
 */
using UnityEngine;

public static class ColorsCodec
{
	public static byte[] Encode(Mesh mesh)
	{
		var colors = mesh.colors32;
		var data = new byte[colors.Length * 4];
		for (int i = 0; i < colors.Length; i++)
		{
			data[i * 4] = colors[i].r;
			data[i * 4 + 1] = colors[i].g;
			data[i * 4 + 2] = colors[i].b;
			data[i * 4 + 3] = colors[i].a;
		}
		return data;
	}

	public static void Decode(Mesh mesh, byte[] data)
	{
		// Null data clears the colours, and leftover bytes are dropped, so 10 bytes give 2
		// colours.
		var colors = new Color32[data == null ? 0 : data.Length / 4];
		for (int i = 0; i < colors.Length; i++)
			colors[i] = new Color32(data[i * 4], data[i * 4 + 1], data[i * 4 + 2], data[i * 4 + 3]);
		mesh.colors32 = colors;
	}
}
