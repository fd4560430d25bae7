/*
 * Converts a mesh's normals to bytes as a flat x, y, z float sequence and back again, handing the
 * float-to-byte step to MeshChannelCodec.
 */
using UnityEngine;

public static class NormalsCodec
{
	public static byte[] Encode(Mesh mesh)
	{
		var normals = mesh.normals;
		var values = new float[normals.Length * 3];
		for (int i = 0; i < normals.Length; i++)
			for (int k = 0; k < 3; k++)
				values[i * 3 + k] = normals[i][k];
		return MeshChannelCodec.ToBytes(values);
	}

	public static void Decode(Mesh mesh, byte[] data)
	{
		var values = MeshChannelCodec.ToFloats(data);
		// Integer division drops a trailing partial vector; for example, 7 floats give 2 normals.
		var normals = new Vector3[values.Length / 3];
		for (int i = 0; i < normals.Length; i++)
			normals[i] = new Vector3(values[i * 3], values[i * 3 + 1], values[i * 3 + 2]);
		mesh.normals = normals;
	}
}
