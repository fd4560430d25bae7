/*
 * Wraps Unity's Social API for the local player. It reports sign-in state, plus the id and name,
 * which are null while signed out, and a device id. The first instance to wake becomes the static
 * instance, which is cleared only when that one is destroyed. AssociateWithGameNetwork runs one
 * authentication at a time, keeping busy set until the callback arrives.
 */
using UnityEngine;

public class SocialHelper : MonoBehaviour
{
	public static SocialHelper instance;

	public bool busy { get; private set; }
	public Texture avatar;
	public string avatarUrl;

	public bool isSignIn
	{
		get { return Social.localUser.authenticated; }
	}

	public string userId
	{
		get { return isSignIn ? Social.localUser.id : null; }
	}

	public string userName
	{
		get { return isSignIn ? Social.localUser.userName : null; }
	}

	public string deviceId
	{
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public void AssociateWithGameNetwork()
	{
		if (busy || isSignIn)
		{
			return;
		}
		busy = true;
		Social.localUser.Authenticate(delegate(bool success)
		{
			busy = false;
			if (!success)
			{
				Debug.Log("Game network sign-in failed");
			}
		});
	}
}
