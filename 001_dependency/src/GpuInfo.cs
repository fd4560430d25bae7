// Plain stand-in for the GPU capability probe (rendering): texel offsets are never needed.
using UnityEngine;

public class GpuInfo
{
	public static readonly GpuInfo instance = new GpuInfo();

	public static bool UnsupportedModel()
	{
		return false;
	}

	public Vector4 GetTexScaleOffset(int width, int height)
	{
		return new Vector4(1f, 1f, 0f, 0f);
	}
}
