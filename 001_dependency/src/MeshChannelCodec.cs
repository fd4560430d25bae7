/*
 * Converts float arrays to raw bytes in machine byte order and back, at four bytes per float.
 */
using System;

public static class MeshChannelCodec
{
	public static byte[] ToBytes(float[] values)
	{
		var bytes = new byte[values.Length * 4];
		Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
		return bytes;
	}

	public static float[] ToFloats(byte[] bytes)
	{
		// For example, 10 bytes give 2 floats, and null gives none.
		var values = new float[bytes == null ? 0 : bytes.Length / 4];
		Buffer.BlockCopy(bytes ?? new byte[0], 0, values, 0, values.Length * 4);
		return values;
	}
}
