// Plain stand-in for the full-screen render helper (rendering): it only switches the active target.
using UnityEngine;

public static class FullScreenRenderer
{
	public static void setRT(RenderTexture target)
	{
		RenderTexture.active = target;
	}
}
