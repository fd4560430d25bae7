/*
 * Packs vertex positions into 6 bytes each, with 16 bits per axis inside the given bounds, and
 * unpacks them again. Decode needs the same bounds.
 */
using UnityEngine;

public static class PositionCodec
{
	public enum Format
	{
		Compressed_48bit
	}

	public static byte[] Encode(Mesh mesh, Bounds bounds, Format format)
	{
		var v = mesh.vertices;
		var result = new byte[v.Length * 6];
		for (int i = 0; i < v.Length; i++)
			for (int k = 0; k < 3; k++)
			{
				// Each axis is scaled to 0..1 inside the bounds and clamped, so outside points
				// snap to the box. A flat axis (size 0) encodes as 0.
				float t = bounds.size[k] > 0f ? Mathf.Clamp01((v[i][k] - bounds.min[k]) / bounds.size[k]) : 0f;
				// Stored little-endian. Example: t = 0.5 rounds 32767.5 to 32768, stored as 0x00
				// then 0x80.
				ushort q = (ushort)Mathf.RoundToInt(t * 65535f);
				result[i * 6 + k * 2] = (byte)q;
				result[i * 6 + k * 2 + 1] = (byte)(q >> 8);
			}
		return result;
	}

	public static void Decode(Mesh mesh, byte[] data, Bounds bounds)
	{
		// Null data gives no vertices, and bytes past the last full group of 6 are ignored.
		var v = new Vector3[data == null ? 0 : data.Length / 6];
		// Each value maps back to min + q/65535 × size, so the step per axis is size/65535.
		for (int i = 0; i < v.Length; i++)
			for (int k = 0; k < 3; k++)
				v[i][k] = bounds.min[k] + (data[i * 6 + k * 2] | data[i * 6 + k * 2 + 1] << 8) / 65535f * bounds.size[k];
		mesh.vertices = v;
	}
}
