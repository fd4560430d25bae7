/*
 * Sends support tickets and profile status checks to the service and applies the solutions it
 * returns. OnSendRequest packs the encrypted online id and a full network save, and the reply's
 * uid becomes the pending request id. CheckForSolution polls with that id and a fresh AES session
 * so the solution comes back encrypted. OnSupportSolution applies the solution, asks through
 * ConfirmSolutionScreen, or parks it until CheckSolution runs from the garage. ValidateProfile and
 * ValidateChampionshipResult send status checks when the profile crosses set limits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.selsario.services;
using NetworkModel;
using NetworkModel.Support;
using Thrift.Transport;
using UnityEngine;

public class SupportRequest
{
	private static TcpRequest tcpRequest;

	/// <summary>
	/// Holds a solution that arrived before the garage existed; CheckSolution consumes it.
	/// </summary>
	private static Solution solutionReceived;

	/// <summary>
	/// Incremented by each WaitForInitComplete so that only the latest one validates.
	/// </summary>
	private static int requestId;

	public static void OnSendRequestNoParams()
	{
		OnSendRequest(ServiceOpp.SupportRequest, 0);
	}

	public static void OnSendRequest(ServiceOpp oppType = ServiceOpp.SupportRequest, int env = 0, TcpRequest.OnResponse onResponse = null)
	{
		if (tcpRequest == null)
		{
			tcpRequest = new TcpRequest(SessionInfo.Instance.ServiceAddr, SessionInfo.Instance.ServicePort);
		}

		byte[] sid = Protection.Instance.Encrypt(Settings.Instance.profile.Version.OnlineUid);
		MessageWrap request = new MessageWrap(sid, oppType);

		GoogleSave saveData = Settings.Instance.CreateNetworkSave();

		request.Profile = new UserProfile(TMemoryBuffer.SerializeCompact(saveData));
		request.Profile.DeviceId = SocialHelper.instance.deviceId;
		request.Profile.Name = SocialHelper.instance.userName;
		request.Profile.SocialId = SessionInfo.Instance.SocialId();
		// Bit 0 is set on top of the caller's flags: env 2 becomes 3 and env 0 becomes 1.
		request.Env = env;
		request.Env |= 1;

		CoroutineStarter.StartCoroutine(tcpRequest.DoRequest(request, true, false, (onResponse != null) ? onResponse : OnSupportRequestAnswer));
	}

	public static void CheckForSolution()
	{
		CoroutineStarter.StartCoroutine(_CheckForSolution());
	}

	private static IEnumerator _CheckForSolution()
	{
		while (SessionInfo.SafeInstance == null)
		{
			yield return null;
		}

		NetworkModel.ServiceData sdata = Settings.Instance.profile.ServiceData;
		// ProfileCheck is set only when the validation reply arrives, so the check below does not
		// wait for it.
		ValidateProfile();
		// Nothing is asked for when there is no open ticket and no status check was flagged.
		if (sdata.RequestId == null && !sdata.ProfileCheck)
		{
			yield break;
		}

		if (tcpRequest == null)
		{
			tcpRequest = new TcpRequest(SessionInfo.Instance.ServiceAddr, SessionInfo.Instance.ServicePort);
		}

		byte[] sid = Protection.Instance.Encrypt(Settings.Instance.profile.Version.OnlineUid);
		MessageWrap request = new MessageWrap(sid, ServiceOpp.SolutionCheck);

		// A new session key is made for each poll, and the closure below keeps it so the answer is
		// decrypted with the same key and IV.
		Protection.ProtectionInfo session = Protection.Instance.GenerateSessionAes();
		request.Session = new SessionId(session.aes_sec_key, session.IV);
		request.RequestUid = sdata.RequestId;

		CoroutineStarter.StartCoroutine(tcpRequest.DoRequest(request, true, false, delegate(byte[] bytes)
		{
			OnSupportSolution(bytes, session);
		}));
	}

	private static IEnumerator WaitForInitComplete()
	{
		// With two calls before init, the counters are 1 and 2; when the first finishes waiting,
		// requestId is 2, so only the second validates.
		int current = ++requestId;

		while (SessionInfo.SafeInstance == null)
		{
			yield return null;
		}

		while (SocialHelper.instance == null)
		{
			yield return null;
		}

		while (Application.internetReachability == NetworkReachability.NotReachable)
		{
			yield return null;
		}

		if (current == requestId)
		{
			_ValidateProfile();
		}
	}

	public static void ValidateProfile()
	{
		CoroutineStarter.StartCoroutine(WaitForInitComplete());
	}

	private static void _ValidateProfile()
	{
		Profile profile = Settings.Instance.profile;
		if (profile.ServiceData.ProfileCheck)
		{
			return;
		}

		Money money = Settings.Instance.fund;
		double common = money.common;
		double premium = money.premium;
		bool validate = false;
		// A status check is sent once the profile holds more than 2,000,000 common or 20,000
		// premium money, more than 7 cars, or more than 2 blueprint-only cars.
		if (common > 2000000.0 || premium > 20000.0)
		{
			validate = true;
		}
		else if (profile.Cars.Count > 7)
		{
			validate = true;
		}
		else if (BlueprintCars(profile.Cars) > 2)
		{
			validate = true;
		}

		if (validate)
		{
			TcpRequest.OnResponse onResponse = OnValidateAnswer;
			OnSendRequest(ServiceOpp.StatusCheck, 0, onResponse);
		}
	}

	private static void OnValidateAnswer(byte[] data)
	{
		try
		{
			SupportRequestAnswer response = TMemoryBuffer.DeSerializeCompact<SupportRequestAnswer>(data);
			// Setting ProfileCheck after a reply with a uid stops further validation and makes
			// CheckForSolution poll.
			if (response.Uid != null)
			{
				Settings.Instance.profile.ServiceData.ProfileCheck = true;
				Settings.Instance.SaveProfile();
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public static void ValidateChampionshipResult()
	{
		if (Championship.IsCollectedPrize)
		{
			return;
		}
		com.cyrevex.dragracing.protocol.championship.ChampionshipResult cresult = Championship.Instance.LastResult;
		if (cresult == null || cresult.Prize == null)
		{
			return;
		}
		// Skips results outside the top 2 percent that carry no car prize; a rank of 1 or any car
		// prize goes on to a status check with env 2.
		if (cresult.Prize.RankInPercent >= 2 && string.IsNullOrEmpty(cresult.Prize.Car))
		{
			return;
		}
		Settings.Instance.profile.ServiceData.ProfileCheck = true;
		OnSendRequest(ServiceOpp.StatusCheck, 2);
	}

	private static int BlueprintCars(List<global::NetworkModel.Car> cars)
	{
		int count = 0;
		for (int i = 0; i < cars.Count; i++)
		{
			if (CarBlueprints.BlueprintsOnlyCar(cars[i].Model))
			{
				count++;
			}
		}
		return count;
	}

	private static void OnSupportSolution(byte[] data, Protection.ProtectionInfo protection)
	{
		try
		{
			SupportRequestAnswer response = TMemoryBuffer.DeSerializeCompact<SupportRequestAnswer>(data);
			if (response.Solution == null)
			{
				return;
			}

			byte[] udec = Protection.Decrypt(protection, response.Solution);
			Solution solution = TMemoryBuffer.DeSerializeCompact<Solution>(udec);
			NetworkModel.ServiceData sdata = Settings.Instance.profile.ServiceData;

			// A solution for another request cancels the pending one.
			if (solution.RequestUid != sdata.RequestId)
			{
				sdata.RequestId = null;
				return;
			}

			solutionReceived = null;

			// Whether the garage is loaded decides between acting now and parking the solution for
			// CheckSolution.
			if (GarageInitializer.Instance != null)
			{
				if (solution.Forced)
				{
					ApplySolution(solution);
				}
				else
				{
					ConfirmSolutionScreen.solution = solution;
					ScreenController.instance.PushPopup<ConfirmSolutionScreen>();
				}
			}
			else
			{
				solutionReceived = solution;
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	/// <summary>
	/// Returns true only when a confirmation popup was pushed; a forced solution is applied
	/// directly and returns false, as does an empty slot.
	/// </summary>
	public static bool CheckSolution()
	{
		if (solutionReceived == null)
		{
			return false;
		}

		Solution solution = solutionReceived;
		solutionReceived = null;
		if (solution.Forced)
		{
			ApplySolution(solution);
		}
		else
		{
			ConfirmSolutionScreen.solution = solution;
			ScreenController.instance.PushPopup<ConfirmSolutionScreen>();
			return true;
		}
		return false;
	}

	private static void OnSupportRequestAnswer(byte[] data)
	{
		try
		{
			SupportRequestAnswer response = TMemoryBuffer.DeSerializeCompact<SupportRequestAnswer>(data);
			if (response.Uid != null)
			{
				NetworkModel.ServiceData sdata = Settings.Instance.profile.ServiceData;
				sdata.RequestId = response.Uid;
				// The stored ticks drive SupportRequestButton's wait before another request is
				// allowed.
				sdata.RequestTime = UnbiasedTime.Instance.Now().Ticks;

				SupportRequestButton.OnServiceData(sdata);

				Settings.Instance.SaveProfile();
			}
		}
		catch (Exception e)
		{
			Debug.LogException(e);
		}
	}

	public static void ApplySolution(Solution solution)
	{
		// Clearing the request id first ends polling, whichever branch runs.
		Settings.Instance.profile.ServiceData.RequestId = null;

		if (solution.Profile != null)
		{
			GoogleSave save = solution.Profile;
			// Saving stays off while money and profile are replaced, so no half-restored state is
			// written; the garage then reloads.
			Settings.Instance.DisableSaving();

			ShopDescription.ClearObsoleteCurrencies();
			Money.ResetBalance((int)save.PremiumMoney_bought, (int)save.PremiumMoney, (int)save.CommonMoney_bought, (int)save.CommonMoney);
			Settings.Instance.SetProfile(save.Profile, false);

			Settings.EnableSaving();
			ActionButton.LoadGarage();
		}
		else if (solution.Actions != null)
		{
			// Each action goes through all five handlers, and each handler ignores fields the
			// action leaves empty; the profile is saved once after the loop.
			foreach (SolutionAction item in solution.Actions)
			{
				AddCar(item);
				DelCar(item);
				AddUpgrade(item);
				UpdMoney(item);
				UpdExt(item);
			}

			Settings.Instance.SaveProfile();
		}
	}

	private static void AddCar(SolutionAction act)
	{
		if (act.AddCar == null)
		{
			return;
		}
		string model = act.AddCar.Model;
		if (!Settings.Instance.HasCar(model))
		{
			int preset = 0;
			CarVisualSettings carVisualSettings = CarVisualSettings.LoadSettingsByCarName(model, true);
			bool isRaceMod = act.AddCar.Race;
			// Picks the first preset whose RaceOnly matches the action's race flag; race cars also
			// get every blueprint part.
			preset = carVisualSettings.Presets.Find((CarVisualPreset p) => p.RaceOnly == isRaceMod).Id;
			Settings.Instance.AddCar(model, preset, UpgradeData2.UpgradeGrade.Nothing, false);
			if (isRaceMod)
			{
				CarBlueprints.FillAllBlueprintParts(model);
			}
		}
	}

	private static void DelCar(SolutionAction act)
	{
		if (act.DelCar == null || !Settings.Instance.HasCar(act.DelCar))
		{
			return;
		}
		Settings.Instance.profile.Cars.RemoveAll((NetworkModel.Car a) => a.Model == act.DelCar);
	}

	private static void AddUpgrade(SolutionAction act)
	{
		if (act.Upgrade == null)
		{
			return;
		}
		UpgradeFix fix = act.Upgrade;
		Settings.Instance.AddUpgradeCard((InfoCarData.CarClass)fix.Cls, (UpgradeData2.UpgradeCategory)fix.Category, (UpgradeData2.UpgradeGrade)fix.Grade);
	}

	private static void UpdMoney(SolutionAction act)
	{
		_UpdMoney(act.PremiumDelta, true);
		_UpdMoney(act.CommonDelta, false);
	}

	private static void _UpdMoney(int amount, bool prem)
	{
		if (amount == 0)
		{
			return;
		}
		// For example, -500 with prem builds Money(0, 500) and spends it, while +500 adds it; zero
		// is ignored above.
		Money amount2 = ((!prem) ? new Money(Math.Abs(amount), 0.0) : new Money(0.0, Math.Abs(amount)));
		if (amount > 0)
		{
			amount2.AddIt();
		}
		else if (amount < 0)
		{
			amount2.SpendIt(Money.SpendType.SupportSolution);
		}
	}

	private static void UpdExt(SolutionAction act)
	{
		// The isset flag lets a false lock value be applied, while an unset one leaves the account
		// alone.
		if (act.__isset.iLocked)
		{
			Settings.Instance.profile.Account.ILocked = act.ILocked;
		}
	}
}
