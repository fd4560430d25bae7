/*
 * Delivers analytics actions and profile snapshots to a remote server over TCP, and falls back to
 * the saved profile's analytics storage while offline. Main-thread code enqueues MessageWrap items
 * into a fixed ring buffer. A background thread started in Start drains that buffer, writing each
 * message as a 4-byte big-endian length followed by its compact Thrift serialization. Update
 * drives a three-state machine: Offline moves queued actions into storage, Resend feeds stored
 * actions back into the ring, and Online sends new events directly. The worker loop ends after
 * OnDestroy sets terminating.
 */
using UnityEngine;
using System.Collections;
using System.Threading;
using System.Net.Sockets;
using System;
using System.Collections.Generic;
using com.selsario.analytics;
using Thrift.Transport;
using Thrift.Protocol;
using com.selsario.polymer.model;

/// <summary>
/// TCP client for sending messages to analytic server
/// </summary>
public class JAnalytics : MonoBehaviour
{
    /// <summary>
    /// This is the ring capacity. One slot always stays empty, so at most 15 messages are queued at
    /// once.
    /// </summary>
    const int queueSize = 16;
    /// <summary>
    /// The port comes from the ANALYTICS_PORT environment variable, with a built-in default when
    /// the variable is missing or not an integer.
    /// </summary>
    static int TCP_PORT { get { return int.TryParse(Environment.GetEnvironmentVariable("ANALYTICS_PORT"), out int port) ? port : 159; } }
    public bool cheatInetOff = false;

	enum State
	{
		Online,
		Resend,
		Offline,
	}

	public static JAnalytics Instance { get; private set;  }

	/// <summary>
	/// Send profile interval
	/// </summary>
	/// <seealso cref="profileLastSend"/>
	public float profileSendDelay = 30.0f; //sec

	/// <summary>
	/// readerIdx is advanced only by the worker thread. writerIdx is advanced by main-thread put
	/// calls and reset by the offline drain.
	/// </summary>
	volatile int readerIdx; // private
	volatile int writerIdx; // private
	volatile bool terminating;
	volatile bool sendInProgress = false;
	volatile bool establishing = false;
	/// <summary>
	/// Counts as online only if the worker's last socket attempt succeeded and the device reports
	/// some reachability.
	/// </summary>
	public bool NetworkAvailable { get { return tcpConnected && (Application.internetReachability != NetworkReachability.NotReachable); }}

	/// <summary>
	/// Update refreshes this each frame. While stored offline items remain, the worker keeps
	/// connecting even when the ring is empty.
	/// </summary>
	volatile bool dataIsAvailable = true;
	volatile bool tcpConnected = true;

    MessageWrap[] queue = new MessageWrap[queueSize];
    byte[] answerBuffer = new byte[queueSize];
	float profileLastSend;
	State state = State.Offline;

    private bool put(UserAction act)
    {
        var w = new MessageWrap();
        w.Action = act;
        return put(w);
    }
    bool put(MessageWrap wrap)
    {
        // The ring is full when one more write would make writerIdx equal readerIdx. For example,
        // with readerIdx 0 and writerIdx 15, i1 is 15, so put returns false and the caller must
        // fall back.
        int i1 = (readerIdx - 1 + queueSize) % queueSize;
        if (i1 == writerIdx)
        {
            return false;
        }
        queue[writerIdx] = wrap;
        writerIdx = ((writerIdx + 1) % queueSize);
        return true;
    }

	int requestId = 0;
	Thread oThread;

	void SendWorker(String addr = "localhost")
    {
        int num = 0;
        TcpClient TCPc = null;
        NetworkStream stream = null;
        // Counts idle 100 ms ticks; after ten in a row the connection is closed.
        int noDataCnt = 10;//one second
        while (!terminating)
        {
            int msSleep = 0;
            bool needRec = false;
            try
            {
                if (readerIdx == writerIdx && !dataIsAvailable)
                {//stall case, nothing to do now
                    noDataCnt--;
                    if (noDataCnt <= 0)
                    {
                        if (TCPc != null)
                        {
                            TCPc.Close();
                        }
                        if (stream != null)
                        {
                            stream.Close();
                        }
                    }
                    Thread.Sleep(100);
                    continue;
                }
                noDataCnt = 10;
                // Reconnects when there is no client, the client dropped, or the stream no longer
                // accepts writes. While establishing is set, Update skips its work.
                if (TCPc == null || !TCPc.Connected || !stream.CanWrite)
                {
                    establishing = true;
                    TCPc = new TcpClient(addr, TCP_PORT);
                    stream = TCPc.GetStream();
                    establishing = false;
                }
                tcpConnected = true;
                // The flag is set under the queue lock, so ProcessOffline either drains before a
                // batch starts or sees the batch in progress and waits.
                lock (queue)
                {
                    sendInProgress = readerIdx != writerIdx;
                }
                if (!sendInProgress)
                {
                    Thread.Sleep(100);
                    continue;
                }

                //build data package
                int dataSize = 0;
                num = 0;
                int qPos = readerIdx;
                int msCount = 0;
                // Writes messages until the ring is empty or the bytes written exceed the socket's
                // send buffer size; the last message may push the total past that size.
                while (qPos != writerIdx && dataSize <= TCPc.SendBufferSize)
                {
                    dataSize += DoWrite(queue[qPos], stream);
                    ++msCount;
                    qPos = (readerIdx + msCount) % queueSize;
                }
                stream.Flush();
                // readerIdx moves only after a whole batch is written and flushed, so an exception
                // mid-batch leaves those messages queued to be written again.
                readerIdx = (readerIdx + msCount) % queueSize;
                if (stream.DataAvailable)
                {
                    stream.Read(answerBuffer, num, queueSize);
                }
            }
            catch (SocketException)
            {
				tcpConnected = false;
                needRec = true;
                msSleep = 10000;
            }
            catch (Exception)
            {
            }
			finally
			{
				// The finally block clears these flags on every exit from the try, including the
				// continue paths.
				sendInProgress = false;
                establishing = false;
			}

            if (msSleep > 0)
            {
                try
                {
                    // The Interrupt call in ProcessOffline can end this back-off early.
                    Thread.Sleep(msSleep);
                }
                catch (Exception)
                {//thread may be interupted while sleeping
                }
            }
            if (needRec)
            {
                try
                {
                    if (TCPc != null)
                    {
                        TCPc.Close();
                    }
                    if (stream != null)
                    {
                        stream.Close();
                    }
                }
                catch (Exception)
                {
                }
            }
        }
        if (TCPc != null)
        {
            TCPc.Close();
        }
        if (stream != null)
        {
            stream.Close();
        }
    }
    /// <summary>
    /// Each message is framed as a 4-byte length in network byte order followed by the payload. For
    /// example, a 300-byte payload is written as 00 00 01 2C plus 300 bytes, and the method returns
    /// 304.
    /// </summary>
    int DoWrite(MessageWrap messageWrap, NetworkStream stream)
    {
        byte [] dataBuffer = TMemoryBuffer.SerializeCompact(messageWrap);
        byte[] sizeBuf = System.BitConverter.GetBytes(dataBuffer.Length);
        if (System.BitConverter.IsLittleEndian)
        {
            Array.Reverse(sizeBuf);
        }
        stream.Write(sizeBuf, 0, 4);
        stream.Write(dataBuffer, 0, dataBuffer.Length);
        return 4 + dataBuffer.Length;
    }
	
	/// <summary>
	/// Does nothing until Start has set Instance.
	/// </summary>
	public static void SendProfiel(bool force)
	{
		if (Instance != null)
		{
			Instance._SendProfile(force);
		}
	}

	void _SendProfile(bool force)
	{
		var now = Time.unscaledTime;
		// Sends that are not forced are limited to one per profileSendDelay seconds of unscaled
		// time.
		if (!force && now - profileLastSend < profileSendDelay)
		{
			return;
		}
		profileLastSend = now;

		NetworkModel.Profile prof = Settings.Instance.profile;
		// Counts cars whose upgrades have RaceMod set; the count is sent next to the total car
		// count.
		int modCarCnt = 0;
		for (int i = 0; i < prof.Cars.Count; ++i)
		{
			if (prof.Cars[i].Upgrades.RaceMod)
			{
				modCarCnt += 1;
			}
		}

		var fund = Settings.Instance.fund;
		// Each Currency pairs the in-game part with the rest of the total. For example, 100
		// premium with 30 earned in game gives (30, 70).
		var upr = new UserProfile(prof.Version.StrId, (int)prof.ProgressEvents.IngameTime, prof.ProgressEvents.Sessions, prof.ProgressEvents.LastTutorEvent, 
			Fame.instance.level,
			new Currency((int)fund.premium_ingame_part, (int)(fund.premium - fund.premium_ingame_part)),
			new Currency((int)fund.common_ingame_part, (int)(fund.common - fund.common_ingame_part)),
			prof.Cars.Count, modCarCnt, prof.Analytics.PaymentBase, TMemoryBuffer.SerializeCompact(prof.Analytics.ExtProfile));
        var mw = new MessageWrap();
        mw.Profile = upr;
        // If the ring is full, put returns false and this snapshot is not kept anywhere else.
        put(mw);
	}

	/// <summary>
	/// Monetization events are identified by two enum value ranges plus two named events. Offline,
	/// these are kept as a list, while for other events only the latest is kept.
	/// </summary>
	static bool isMoneyEvt(GameEvents.Event evt)
	{
		if (136 <= (int)evt && (int)evt <= 148)
		{
			return true;
		}
		else if (153 <= (int)evt && (int)evt <= 157)
		{
			return true;
		}
		return evt == GameEvents.Event.SpendGold || evt == GameEvents.Event.PotentialPurchase;
	}

	/// <summary>
	/// Stamps the action with the profile's version id, in-game time and session count, and copies
	/// the parameters into a list.
	/// </summary>
	static UserAction wrap(GameEvents.Event evt, params string[] parms)
	{
		NetworkModel.Profile prof = Settings.Instance.profile;
		var ua = new UserAction(prof.Version.StrId, (int)evt, (int)prof.ProgressEvents.IngameTime, prof.ProgressEvents.Sessions);
		ua.Params = new List<string>(parms);
		return ua;
	}

	IEnumerator SendEventRoutine(GameEvents.Event evt, params string[] parms)
	{
		// Events that are not money events wait two frames and are dropped if any later event
		// starts in the meantime, so only the last of a burst is sent. Money events skip the wait.
		int curRequestId = ++requestId;

		// synchronize with stack
		if (!isMoneyEvt(evt))
		{
			yield return null;
			yield return null;

			if (requestId != curRequestId)
			{
				yield break;
			}
		}

		// After the wait, the event falls back to storage if the state left Online or the ring is
		// full.
		var ua = wrap(evt, parms);
		// send directly
		if (state != State.Online || !put(ua))
		{
			AnalyticsStorage anal = Settings.Instance.profile.Analytics;
			if (isMoneyEvt(evt))
			{
				// write to storage
				anal.MonetizationAction.Add(ua);
			}
			else
			{
				anal.LastAction = ua;
			}
		}
	}

    void Start ()
    {
        Instance = this;
		state = State.Offline;
        // The worker runs as a background thread, and its host comes from ANALYTICS_HOST with a
        // built-in default.
        oThread = new Thread(() => SendWorker(Environment.GetEnvironmentVariable("ANALYTICS_HOST") ?? "analytics-server.example"));
        oThread.IsBackground = true;
        oThread.Start();

		// A profile is queued at once, bypassing the throttle; put does not check the state.
		_SendProfile(true);
    }
    void Update()
    {
		var storage = Settings.Instance.profile.Analytics;
        // Published for the worker thread, which keeps connecting while stored items remain.
        dataIsAvailable = storage.MonetizationAction.Count > 0 || storage.LastAction != null;
		if (establishing)
		{
			//postpone to next frame, no sense to process now
			return;
		}
        switch (state)
        {
			case State.Offline:
				ProcessOffline();
				break;
			case State.Resend:
				ResendEvents();
				break;
			case State.Online:
				ProcessOnline();
				break;
        }
    }

	bool queueWasProcessed = false;

	void ProcessOffline()
	{
		// When the network comes back, the state switches to Resend and the worker is interrupted
		// so a back-off sleep ends early.
		if (NetworkAvailable)
		{
			state = State.Resend;
			oThread.Interrupt();
		}
		else
		if (!queueWasProcessed)
		{
			// Draining happens once per offline period; queueWasProcessed is reset whenever Online
			// or Resend fall back to Offline.
			lock (queue)
			{
				// If the worker is mid-batch, the drain is retried next frame, because
				// queueWasProcessed is still false.
				if (sendInProgress)
				{
					return;
				}
				queueWasProcessed = true;
                //dispatch queue: persist monetization events and last event
				var storage = Settings.Instance.profile.Analytics;
				int i = readerIdx;
				while (i != writerIdx)
				{
					var msg = queue[i];
					i = (i + 1) % queueSize;
					// Only actions are persisted: queued profile snapshots are discarded, and
					// among ordinary events only the latest survives.
					if (msg.Action != null)
					{
                        if (isMoneyEvt((GameEvents.Event)msg.Action.Action))
                        {
                            storage.MonetizationAction.Add(msg.Action);
                        }
                        else
                        {
                            storage.LastAction = msg.Action;
                        }
					}
				}
				// Empties the ring in one step from the main thread.
				writerIdx = readerIdx;
			}
		}
	}

	void ProcessOnline()
	{
		if (!NetworkAvailable)
		{
			queueWasProcessed = false;
			state = State.Offline;
		}
	}

	void ResendEvents()
	{
		if (!NetworkAvailable)
		{
			queueWasProcessed = false;
			state = State.Offline;
			return;
		}
       //send money events first, then last event
		var storage = Settings.Instance.profile.Analytics;
		// Stops at the first rejected put. For example, with 20 stored money events and an empty
		// ring, 15 fit and are removed, and the other 5 wait for a later frame.
		int i = 0;
		for (; i < storage.MonetizationAction.Count; ++i)
		{
		    if (!put(storage.MonetizationAction[i]))
		    {
		        break;
		    }
		    storage.MonetizationAction[i] = null;
		}
		storage.MonetizationAction.RemoveRange(0, i);
		// The latest ordinary event is queued only after every money event has been queued, which
		// preserves that order.
		if (storage.MonetizationAction.Count == 0 && storage.LastAction != null && put(storage.LastAction))
		{
			storage.LastAction = null;
		}

        // The state becomes Online only once storage is fully emptied.
        if (storage.MonetizationAction.Count == 0 && storage.LastAction == null)
		{
			state = State.Online;
		}
	}

	public static void OnSpend(int realPrime, int realComm)
	{
		if (Instance == null)
		{
			return;
		}
		// Any spend of real currency forces an immediate profile send; otherwise the usual
		// throttle applies.
		Instance._SendProfile(realPrime > 0 || realComm > 0);
    }
	
    public static void SendEvent(GameEvents.Event evt, params string[] parms)
    {
		if (!Instance)
        {
            return;
        }

		// LevelStats events are never sent to this server.
		if (evt == GameEvents.Event.LevelStats)
		{
			return;
		}

		// When the state is not Online, events skip the coroutine and go straight to storage:
		// money events accumulate, and any other event replaces the previous one.
		if (Instance.state != State.Online)
		{
			var storage = Settings.Instance.profile.Analytics;
            if (isMoneyEvt(evt))
            {
                storage.MonetizationAction.Add(wrap(evt, parms));
            }
            else
            {
                storage.LastAction = wrap(evt, parms);
            }
			return;
		}
		Instance.StartCoroutine(Instance.SendEventRoutine(evt, parms));
    }
	void OnDestroy()
	{
		// Signals the worker loop to stop; it closes the socket once its current iteration ends.
		terminating = true;
	}
}
