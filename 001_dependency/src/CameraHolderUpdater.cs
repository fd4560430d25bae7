using UnityEngine;

/// <summary>
/// Drives a rearrange camera holder every frame.
/// </summary>
public class CameraHolderUpdater : MonoBehaviour
{
	public RearrangeController.CameraHolder holder;

	void Update()
	{
		if (holder != null)
			holder.Update(Time.deltaTime);
	}
}
