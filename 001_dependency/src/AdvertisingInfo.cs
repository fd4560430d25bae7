/*
 * Keeps per-purchase counters in the saved profile and reports them to the service together with
 * the device advertising id. UpdateInfo raises a counter, clears the registered flag and saves.
 * CheckForSubmit then starts a coroutine that waits for the session, fetches the id once and sends
 * the serialized counters. OnAdInfoAnswer sets the flag again only when the server echoes the same
 * id.
 */
using System.Collections;
using com.selsario.services;
using NetworkModel;
using Thrift.Transport;
using UnityEngine;

public class AdvertisingInfo
{
	private static TcpRequest tcpRequest;

	/// <summary>
	/// Asks the Android Java bridge class for the advertising id and returns null when the call
	/// throws, which makes the submit coroutine stop.
	/// </summary>
	private static string GetUid()
	{
		AndroidJavaClass jc;
		try
		{
			jc = new AndroidJavaClass("com.selsario.unitybridge.ProxyActivity");
			return jc.CallStatic<string>("AdvertisingId");
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
			return null;
		}
	}

	public static void UpdateInfo(int purchaseId)
	{
		NetworkModel.AdInfo adinfo = Settings.Instance.profile.ServiceData.AdInfo;

		// Grows the array so purchaseId is a valid index: with purchaseId 3, a null array becomes
		// four zeros and a two-byte array becomes four bytes that keep the old two.
		if (adinfo.Purchases == null)
		{
			adinfo.Purchases = new byte[purchaseId + 1];
			for (int i = 0; i < adinfo.Purchases.Length; i++)
			{
				adinfo.Purchases[i] = 0;
			}
		}
		else if (adinfo.Purchases.Length < purchaseId + 1)
		{
			byte[] old = adinfo.Purchases;

			adinfo.Purchases = new byte[purchaseId + 1];
			for (int i = 0; i < adinfo.Purchases.Length; i++)
			{
				adinfo.Purchases[i] = (i >= old.Length) ? (byte)0 : old[i];
			}
		}

		// The clamp keeps the count at 255 instead of letting it wrap to 0 when cast back to byte.
		adinfo.Purchases[purchaseId] = (byte)Mathf.Clamp(adinfo.Purchases[purchaseId] + 1, 0, 255);

		// Clearing the flag makes the next submit send the new counts.
		Settings.Instance.profile.ServiceData.AdIdRegistred = false;
		Settings.Instance.SaveProfile();
		CheckForSubmit();
	}

	public static void CheckForSubmit()
	{
		CoroutineStarter.StartCoroutine(_CheckForSubmit());
	}

	private static IEnumerator _CheckForSubmit()
	{
		while (SessionInfo.SafeInstance == null)
		{
			yield return null;
		}

		NetworkModel.ServiceData service = Settings.Instance.profile.ServiceData;
		if (service.AdIdRegistred)
		{
			yield break;
		}

		if (service.AdInfo.Id == null)
		{
			service.AdInfo.Id = GetUid();
			if (service.AdInfo.Id == null)
			{
				yield break;
			}
		}

		if (tcpRequest == null)
		{
			tcpRequest = new TcpRequest(SessionInfo.Instance.ServiceAddr, SessionInfo.Instance.ServicePort);
		}

		byte[] sid = Protection.Instance.Encrypt(Settings.Instance.profile.Version.OnlineUid);
		MessageWrap request = new MessageWrap(sid, ServiceOpp.AdvertisingInfo);

		byte[] sinfo = TMemoryBuffer.SerializeCompact(Settings.Instance.profile.ServiceData.AdInfo);

		request.RequestUid = service.AdInfo.Id;
		request.Profile = new UserProfile(sinfo);

		CoroutineStarter.StartCoroutine(tcpRequest.DoRequest(request, true, false, OnAdInfoAnswer));
	}

	private static void OnAdInfoAnswer(byte[] data)
	{
		try
		{
			SupportRequestAnswer response = TMemoryBuffer.DeSerializeCompact<SupportRequestAnswer>(data);
			NetworkModel.ServiceData service = Settings.Instance.profile.ServiceData;
			if (response.Uid == service.AdInfo.Id)
			{
				service.AdIdRegistred = true;
				Settings.Instance.SaveProfile();
			}
		}
		catch (System.Exception e)
		{
			Debug.LogException(e);
		}
	}
}
