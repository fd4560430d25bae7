/*
 * Screen that swaps the visibility of two objects whenever the busy value in Update differs from
 * cloudState.
 */
using UnityEngine;

public class GoToBank : IScreen
{
	public GameObject hideOnCloudOperations;
	public GameObject showOnCloudOperations;

	bool cloudState;

	void Update()
	{
		bool cloudIsBusy = false;
		if (cloudIsBusy != cloudState) {
			cloudState = cloudIsBusy;
			hideOnCloudOperations.SetActive(!cloudIsBusy);
			showOnCloudOperations.SetActive(cloudIsBusy);
		}
	}
}
