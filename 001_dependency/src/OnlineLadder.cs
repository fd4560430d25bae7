/*
 * Lazy singleton for the online ladder. On first access it creates its own GameObject when no
 * instance has woken yet. ServerAddr prefers the LADDER_SERVICE_URL environment variable and
 * otherwise uses the serialized field. SetupCurrent stores the selected ladder, with its start
 * time and player, in the profile settings.
 */
using System;
using com.cyrevex.dragracing.protocol.ladder;
using UnityEngine;

public class OnlineLadder : MonoBehaviour
{
	[SerializeField]
	private string serverAddr;

	public bool inFinishRequest;

	private static OnlineLadder _instance;
	public static OnlineLadder Instance
	{
		get
		{
			if (_instance == null)
				_instance = new GameObject("OnlineLadder").AddComponent<OnlineLadder>();
			return _instance;
		}
	}

	public string ServerAddr
	{
		get { return Environment.GetEnvironmentVariable("LADDER_SERVICE_URL") ?? serverAddr; }
	}

	void Awake()
	{
		// Keeps an instance that was set earlier, so a second one does not replace it.
		if (_instance == null)
			_instance = this;
	}

	void OnDestroy()
	{
		if (_instance == this)
			_instance = null;
	}

	public static void SetupCurrent(RaceContextSigned context, Player player)
	{
		Settings.Instance.profile.ProgressEvents.OnlineLadder.Selected = new NetworkModel.OnlineLadderInfo
		{
			StartTime = Notifications.GetGlobalTime(),
			Player = player,
			Context = context.Context
		};
	}
}
