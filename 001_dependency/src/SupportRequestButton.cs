/*
 * Shows the pending support code and enables the request button. OnServiceData is the static hook
 * SupportRequest calls after a new ticket; it does nothing when no button is alive.
 */
using System;
using UnityEngine;

public class SupportRequestButton : MonoBehaviour
{
	[SerializeField]
	private UILabel supportCode;

	[SerializeField]
	private GameObject supportCodeRoot;

	[SerializeField]
	private UIButton request;

	[SerializeField]
	private int timeout_mins;

	public static SupportRequestButton Instance { get; private set; }

	private void Awake()
	{
		Instance = this;
		request.onClick.Add(new EventDelegate(SupportRequest.OnSendRequestNoParams));
	}

	private void OnEnable()
	{
		NetworkModel.ServiceData sdata = Settings.Instance.profile.ServiceData;
		OnServiceData(sdata);
	}

	public static void OnServiceData(NetworkModel.ServiceData sdata)
	{
		if ((bool)Instance)
		{
			Instance._OnServicerData(sdata);
		}
	}

	private void _OnServicerData(NetworkModel.ServiceData sdata)
	{
		supportCodeRoot.SetActive(sdata.RequestId != null);
		DateTime dateTime = UnbiasedTime.Instance.Now();
		DateTime requestTime = new DateTime(sdata.RequestTime);
		// The button is enabled only after more than timeout_mins minutes have passed since
		// RequestTime; a RequestTime of 0 gives a huge interval, so the button is enabled when no
		// request was made.
		double totalMinutes = dateTime.Subtract(requestTime).TotalMinutes;
		request.enabled = (totalMinutes > (double)timeout_mins);
		if (sdata.RequestId != null)
		{
			supportCode.text = sdata.RequestId;
		}
	}

	private void OnDestroy()
	{
		Instance = null;
	}
}
