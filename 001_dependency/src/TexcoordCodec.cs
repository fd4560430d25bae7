/*
 * Converts a mesh's first or second UV set to bytes and back through MeshChannelCodec, storing
 * each coordinate as an x, y float pair. Channel 0 selects uv, and any other value selects uv2.
 */
using UnityEngine;

public static class TexcoordCodec
{
	public static byte[] Encode(Mesh mesh, int channel)
	{
		var uv = channel == 0 ? mesh.uv : mesh.uv2;
		var values = new float[uv.Length * 2];
		for (int i = 0; i < uv.Length; i++)
		{
			values[i * 2] = uv[i].x;
			values[i * 2 + 1] = uv[i].y;
		}
		return MeshChannelCodec.ToBytes(values);
	}

	public static void Decode(Mesh mesh, int channel, byte[] data)
	{
		var values = MeshChannelCodec.ToFloats(data);
		var uv = new Vector2[values.Length / 2];
		for (int i = 0; i < uv.Length; i++)
			uv[i] = new Vector2(values[i * 2], values[i * 2 + 1]);
		if (channel == 0)
			mesh.uv = uv;
		else
			mesh.uv2 = uv;
	}
}
