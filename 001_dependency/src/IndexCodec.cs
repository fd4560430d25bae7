/*
 * Packs a mesh's submesh triangle indices into bytes as ints: the submesh count, then each
 * submesh's length and its indices.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class IndexCodec
{
	public static byte[] Encode(Mesh mesh)
	{
		var values = new List<int> { mesh.subMeshCount };
		for (int i = 0; i < mesh.subMeshCount; i++)
		{
			var triangles = mesh.GetTriangles(i);
			values.Add(triangles.Length);
			values.AddRange(triangles);
		}
		var data = new byte[values.Count * 4];
		// One submesh of 3 indices packs [1, 3, a, b, c] into 20 bytes in the machine's byte
		// order.
		Buffer.BlockCopy(values.ToArray(), 0, data, 0, data.Length);
		return data;
	}

	public static void Decode(Mesh mesh, byte[] data)
	{
		// Data under 4 bytes leaves the mesh unchanged.
		if (data == null || data.Length < 4)
			return;
		var values = new int[data.Length / 4];
		Buffer.BlockCopy(data, 0, values, 0, values.Length * 4);
		mesh.subMeshCount = values[0];
		for (int i = 0, at = 1; i < values[0]; i++)
		{
			mesh.SetTriangles(new ArraySegment<int>(values, at + 1, values[at]).ToArray(), i);
			at += 1 + values[at];
		}
	}
}
