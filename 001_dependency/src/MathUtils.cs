/*
 * Transforms a point by a matrix's 3x4 part and writes the result into result.
 */
using UnityEngine;

public static class MathUtils
{
	public static void MatrixMultiplyPointFast(ref Vector3 result, ref Matrix4x4 matrix, ref Vector3 point)
	{
		result = matrix.MultiplyPoint3x4(point);
	}
}
