/*
 * Drives device vibration for the game. A static Worker owns a 16-slot command ring that the
 * static API fills and a coroutine drains into Android calls through a Java proxy class.
 * Continuous effects with custom millisecond patterns sit in patternsStack, ordered by priority,
 * and only the top entry is sent to the worker. One-shot events go to TouchSense built-in effects,
 * or to Handheld.Vibrate on x86, and mute the patterns for muteDuration. A static secondOff
 * countdown in FixedUpdate sends a second Stop shortly after each stop, and the static entry
 * points rely on _instance or executor, both set in the first Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public partial class HapticIntegration : MonoBehaviour
{
	static HapticIntegration _instance;
	public static HapticIntegration Instance { get { return _instance; } }

	/// <summary>
	/// Holds the command ring and turns each command into a Java call; Push methods write to the
	/// ring and a coroutine started by the constructor reads from it.
	/// </summary>
	public class Worker
	{
		public struct Cmd
		{
			public CmdType cmd;
			public int millis;
			public int repeatFrom;
			public int[] pattern;
		}

		public enum CmdType
		{
			Stop, Vibra, Pattern
		};

		IntPtr vibraProxy;
		IntPtr j_vibrate;
		IntPtr j_vibratePattern;
		IntPtr j_stopVibrate;
		jvalue[] j_args2, j_args1, j_args0;

		/// <summary>
		/// Ring of 16 commands: InputPtr is the next slot to write and ProcessedCmd the slot after
		/// the last one run, so equal values mean nothing is pending.
		/// </summary>
		volatile Cmd[] cmd = new Cmd[16];
		AndroidJavaClass vibraProxyClazz;

		/// <summary>
		/// Asks the Java proxy for its state. A state of 0 leaves the worker idle with no
		/// coroutine. Any value above 1 is stored as 2, and later calls then go through
		/// AndroidJavaClass.CallStatic. A state of 1 caches a global class reference and method IDs
		/// for direct JNI calls. vibraState is static, so the last constructed worker decides what
		/// HasVibra reports.
		/// </summary>
		public Worker(MonoBehaviour parent)
		{
			AndroidJNI.AttachCurrentThread();
			vibraProxyClazz = new AndroidJavaClass("com/selsario/vibra/Proxy");
			vibraState = vibraProxyClazz.CallStatic<int>("getVibraState");

			if (vibraState == 0)
				return;

			parent.StartCoroutine(DoWork());

			if (vibraState > 1) {
				vibraState = 2;
				return;
			}

			vibraProxy = AndroidJNI.FindClass("com/selsario/vibra/Proxy");
			// FindClass returns a local reference; the global one is the handle the later
			// CallStaticVoidMethod calls use.
			vibraProxy = AndroidJNI.NewGlobalRef(vibraProxy);

			j_vibrate = AndroidJNI.GetStaticMethodID(vibraProxy, "vibrate", "(I)V");
			j_stopVibrate = AndroidJNI.GetStaticMethodID(vibraProxy, "stopVibrate", "()V");
			j_vibratePattern = AndroidJNI.GetStaticMethodID(vibraProxy, "vibratePattern", "(I[I)V");

			// Argument arrays are allocated once here and refilled on each call.
			j_args0 = new jvalue[0];
			j_args1 = new jvalue[1];
			j_args2 = new jvalue[2];
		}

		static Thread workerThread;
		static int vibraState = 0;

		public static bool HasVibra()
		{
			return (vibraState > 0);
		}

		volatile int InputPtr = 0;
		volatile int ProcessedCmd = 0;
		bool muted = false;

		/// <summary>
		/// Each Push method fills the slot at InputPtr and then advances it modulo 16; fields left
		/// in that slot by an earlier command are simply not read for other command types.
		/// </summary>
		public void PushStop()
		{
			cmd[InputPtr].cmd = CmdType.Stop;
			InputPtr = (InputPtr + 1) % cmd.Length;
		}

		public void PushPattern(int repeatFrom, int[] pattern)
		{
			cmd[InputPtr].cmd = CmdType.Pattern;
			cmd[InputPtr].repeatFrom = repeatFrom;
			cmd[InputPtr].pattern = pattern;
			InputPtr = (InputPtr + 1) % cmd.Length;
		}

		public void PushStart(int millis)
		{
			cmd[InputPtr].cmd = CmdType.Vibra;
			cmd[InputPtr].millis = millis;
			InputPtr = (InputPtr + 1) % cmd.Length;
		}

		volatile bool _shouldStop = false;
		/// <summary>
		/// Runs as a coroutine each frame until RequestStop. When commands are pending, only the
		/// newest one runs, at InputPtr minus one (slot 0 wraps to 15), and ProcessedCmd then lands
		/// just past it. For example, InputPtr 3 and ProcessedCmd 0 run slot 2 only and leave both
		/// at 3, so slots 0 and 1 are skipped.
		/// </summary>
		public IEnumerator DoWork()
		{
			_shouldStop = false;
			while (!_shouldStop) {
				if (InputPtr == ProcessedCmd) {
					yield return null;
					continue;
				}

				ProcessedCmd = InputPtr;
				ProcessedCmd = ((ProcessedCmd != 0) ? ProcessedCmd - 1 : cmd.Length - 1);

				switch (cmd[ProcessedCmd].cmd) {
				case CmdType.Stop:
					StopVibra();
					break;

				case CmdType.Vibra:
					Vibrate(cmd[ProcessedCmd].millis);
					break;

				case CmdType.Pattern:
					Vibrate(cmd[ProcessedCmd].pattern, cmd[ProcessedCmd].repeatFrom);
					break;
				}

				ProcessedCmd = (ProcessedCmd + 1) % cmd.Length;
			}
		}

		/// <summary>
		/// Blocking variant of DoWork for a dedicated thread, sleeping 16 ms between polls instead
		/// of yielding.
		/// </summary>
		public void DoWorkThread()
		{
			_shouldStop = false;
			while (!_shouldStop) {
				if (InputPtr == ProcessedCmd) {
					Thread.Sleep(16);
					continue;
				}

				ProcessedCmd = InputPtr;
				ProcessedCmd = ((ProcessedCmd != 0) ? ProcessedCmd - 1 : cmd.Length - 1);

				switch (cmd[ProcessedCmd].cmd) {
				case CmdType.Stop:
					StopVibra();
					break;

				case CmdType.Vibra:
					Vibrate(cmd[ProcessedCmd].millis);
					break;
				}

				ProcessedCmd = (ProcessedCmd + 1) % cmd.Length;
			}
		}

		public void RequestStop()
		{
			_shouldStop = true;
		}

		public void ForceStop()
		{
			StopVibra();
		}

		/// <summary>
		/// Muting blocks both Vibrate overloads and stops any vibration in progress; stop commands
		/// still pass while muted.
		/// </summary>
		public void MuteState(bool mute)
		{
			muted = mute;

			if (mute) {
				ForceStop();
			}
		}

		/// <summary>
		/// State 2 uses the AndroidJavaClass wrapper and state 1 the cached JNI IDs; state 0 does
		/// nothing.
		/// </summary>
		void StopVibra()
		{
			if (vibraState == 2) {
				vibraProxyClazz.CallStatic("stopVibrate");
			}
			else if (vibraState == 1) {
				AndroidJNI.CallStaticVoidMethod(vibraProxy, j_stopVibrate, j_args0);
			}
		}

		/// <summary>
		/// With cached IDs the int array is converted to a Java array for the call, and its local
		/// reference is deleted right after so repeated calls don't pile up local references.
		/// </summary>
		void Vibrate(int[] pattern, int repeatFrom)
		{
			if (muted)
				return;

			if (vibraState == 2) {
				vibraProxyClazz.CallStatic("vibratePattern", repeatFrom, pattern);
			}
			else {
				j_args2[0].i = repeatFrom;
				j_args2[1].l = AndroidJNI.ToIntArray(pattern);
				AndroidJNI.CallStaticVoidMethod(vibraProxy, j_vibratePattern, j_args2);
				AndroidJNI.DeleteLocalRef(j_args2[1].l);
			}
		}

		void Vibrate(int millis)
		{
			if (muted)
				return;

			if (vibraState == 2) {
				vibraProxyClazz.CallStatic("vibrate", millis);
			}
			else {
				j_args1[0].i = millis;
				AndroidJNI.CallStaticVoidMethod(vibraProxy, j_vibrate, j_args1);
			}
		}
	}

	/// <summary>
	/// Describes a custom effect. millis and millisHi are lerped by intensity into the durations
	/// sent to the worker. When restartPatterns is set, the _restart fields are used when an effect
	/// resumes rather than starts. priority orders entries in patternsStack.
	/// </summary>
	[Serializable]
	public class VibraPattern
	{
		public int[] millis;
		public int[] millisHi;
		public int repeatFrom = -1;
		public bool restartPatterns;
		public int[] millis_restart;
		public int[] millisHi_restart;
		public int repeatFrom_restart = -1;
		public int priority = -1;
	}

	public enum VibraMode
	{
		DR4x4,
		Patterns
	}

	/// <summary>
	/// Values are cast to int and passed to TouchSense.playBuiltinEffect, so their order sets the
	/// IDs sent; Last ends the list.
	/// </summary>
	public enum Events
	{
		SHARP_CLICK_100,
		SHARP_CLICK_66,
		SHARP_CLICK_33,
		STRONG_CLICK_100,
		STRONG_CLICK_66,
		STRONG_CLICK_33,
		BUMP_100,
		BUMP_66,
		BUMP_33,
		BOUNCE_100,
		BOUNCE_66,
		BOUNCE_33,
		DOUBLE_SHARP_CLICK_100,
		DOUBLE_SHARP_CLICK_66,
		DOUBLE_SHARP_CLICK_33,
		DOUBLE_STRONG_CLICK_100,
		DOUBLE_STRONG_CLICK_66,
		DOUBLE_STRONG_CLICK_33,
		DOUBLE_BUMP_100,
		DOUBLE_BUMP_66,
		DOUBLE_BUMP_33,
		TRIPLE_STRONG_CLICK_100,
		TRIPLE_STRONG_CLICK_66,
		TRIPLE_STRONG_CLICK_33,
		TICK_100,
		TICK_66,
		TICK_33,
		LONG_BUZZ_100,
		LONG_BUZZ_66,
		LONG_BUZZ_33,
		SHORT_BUZZ_100,
		SHORT_BUZZ_66,
		SHORT_BUZZ_33,
		LONG_TRANSITION_RAMP_UP_100,
		LONG_TRANSITION_RAMP_UP_66,
		LONG_TRANSITION_RAMP_UP_33,
		SHORT_TRANSITION_RAMP_UP_100,
		SHORT_TRANSITION_RAMP_UP_66,
		SHORT_TRANSITION_RAMP_UP_33,
		LONG_TRANSITION_RAMP_DOWN_100,
		LONG_TRANSITION_RAMP_DOWN_66,
		LONG_TRANSITION_RAMP_DOWN_33,
		SHORT_TRANSITION_RAMP_DOWN_100,
		SHORT_TRANSITION_RAMP_DOWN_66,
		SHORT_TRANSITION_RAMP_DOWN_33,
		FAST_PULSE_100,
		FAST_PULSE_66,
		FAST_PULSE_33,
		FAST_PULSING_100,
		FAST_PULSING_66,
		FAST_PULSING_33,
		SLOW_PULSE_100,
		SLOW_PULSE_66,
		SLOW_PULSE_33,
		SLOW_PULSING_100,
		SLOW_PULSING_66,
		SLOW_PULSING_33,
		TRANSITION_BUMP_100,
		TRANSITION_BUMP_66,
		TRANSITION_BUMP_33,
		TRANSITION_BOUNCE_100,
		TRANSITION_BOUNCE_66,
		TRANSITION_BOUNCE_33,
		ALERT1,
		ALERT2,
		ALERT3,
		ALERT4,
		ALERT5,
		ALERT6,
		ALERT7,
		ALERT8,
		ALERT9,
		ALERT10,
		EXPLOSION1,
		EXPLOSION2,
		EXPLOSION3,
		EXPLOSION4,
		EXPLOSION5,
		EXPLOSION6,
		EXPLOSION7,
		EXPLOSION8,
		EXPLOSION9,
		EXPLOSION10,
		WEAPON1,
		WEAPON2,
		WEAPON3,
		WEAPON4,
		WEAPON5,
		WEAPON6,
		WEAPON7,
		WEAPON8,
		WEAPON9,
		WEAPON10,
		IMPACT_WOOD_100,
		IMPACT_WOOD_66,
		IMPACT_WOOD_33,
		IMPACT_METAL_100,
		IMPACT_METAL_66,
		IMPACT_METAL_33,
		IMPACT_RUBBER_100,
		IMPACT_RUBBER_66,
		IMPACT_RUBBER_33,
		TEXTURE1,
		TEXTURE2,
		TEXTURE3,
		TEXTURE4,
		TEXTURE5,
		TEXTURE6,
		TEXTURE7,
		TEXTURE8,
		TEXTURE9,
		TEXTURE10,
		ENGINE1_100,
		ENGINE1_66,
		ENGINE1_33,
		ENGINE2_100,
		ENGINE2_66,
		ENGINE2_33,
		ENGINE3_100,
		ENGINE3_66,
		ENGINE3_33,
		ENGINE4_100,
		ENGINE4_66,
		ENGINE4_33,
		Last
	}

	/// <summary>
	/// In DR4x4 mode SetEvent ignores custom patterns and the vehicle logic in FixedUpdate produces
	/// the vibration; InitVehicleVibra only works in this mode.
	/// </summary>
	public VibraMode vibraMode = VibraMode.DR4x4;

	/// <summary>
	/// Each list is a pool for one GameEvent; toEvent picks the list and a random entry from it is
	/// played.
	/// </summary>
	public List<Events> collisionEffects = new List<Events> {
		Events.EXPLOSION1, Events.EXPLOSION2, Events.EXPLOSION3, Events.EXPLOSION4, Events.EXPLOSION5
	};
	public List<Events> gearSwitchEffects = new List<Events> {
		Events.DOUBLE_STRONG_CLICK_33, Events.TRIPLE_STRONG_CLICK_33
	};
	public List<Events> buttonPresses = new List<Events> {
		Events.SHARP_CLICK_66
	};
	public List<Events> nearMisses = new List<Events> {
		Events.FAST_PULSE_33, Events.SHORT_TRANSITION_RAMP_DOWN_33
	};
	public List<Events> buttonPressesInGame = new List<Events> {
		Events.SHARP_CLICK_33
	};
	public List<Events> upgradePut = new List<Events> {
		Events.BUMP_100, Events.BUMP_66
	};
	public List<Events> shoot = new List<Events> {
		Events.IMPACT_RUBBER_100, Events.IMPACT_RUBBER_66, Events.TRIPLE_STRONG_CLICK_100
	};
	public List<Events> landing = new List<Events> {
		Events.IMPACT_RUBBER_100, Events.IMPACT_RUBBER_66
	};
	public List<Events> deflt = new List<Events> {
		Events.TICK_33
	};

	/// <summary>
	/// Lengths and repeat indexes of these patterns are normalized in place by CheckPattern when
	/// Awake builds the effects.
	/// </summary>
	public VibraPattern nitroPattern = new VibraPattern {
		millis = new int[] { 100, 150, 5, 60 }, repeatFrom =  2
	};
	public VibraPattern slippingPattern = new VibraPattern {
		millis = new int[] { 1, 40, 1, 140 }, repeatFrom =  0
	};
	public VibraPattern redzonePattern = new VibraPattern {
		millis = new int[] { 15, 80, 10, 50, 7, 65 }, repeatFrom =  0
	};
	public VibraPattern rpmPattern = new VibraPattern {
		millis = new int[] { 1, 80 }, millisHi = new int[] { 8, 40 }, repeatFrom = 0
	};

	/// <summary>
	/// Active custom effects in ascending priority; the last entry is the one being played.
	/// </summary>
	private List<RunnedEffect> patternsStack = new List<RunnedEffect>();

	public List<VibraPattern> upgradePatterns = new List<VibraPattern> {
		new VibraPattern() {
			millis = new int[] {
				20, 30, 300, 50, 20, 70, 20, 40, 400, 200, 20, 70, 100, 300, 100, 150, 20, 40 },
			repeatFrom = -1
		},
		new VibraPattern() {
			millis = new int[] {
				200, 30, 30, 50, 120, 70, 20, 40, 200, 400, 20, 70, 200, 300, 200, 150, 100, 40 },
			repeatFrom = -1
		},
		new VibraPattern() {
			millis = new int[] {
				20, 30, 30, 50, 120, 70, 20, 40, 20, 400, 120, 70, 20, 300, 20, 150, 100, 40, 150, 100, 20, 50, 200, 170, 20, 50, 170, 30 },
			repeatFrom = -1
		},
	};

	/// <summary>
	/// Stack entry filled by its constructor. _1 is the event, and _2 and _3 are the lerped pattern
	/// and repeat index for a first play. _4 and _5 are the restart pattern (or null) and its
	/// repeat index, and priority comes last. The struct is copied, but the arrays are shared, so
	/// writing their elements through a copy updates the stacked entry.
	/// </summary>
	private struct RunnedEffect
	{
		public GameEvent _1;
		public int[] _2;
		public int _3;
		public int[] _4;
		public int _5;
		public int priority;
		public RunnedEffect(GameEvent evt, int[] ptrn, int rf, int[] ptrn2, int rf2, int prior)
		{
			_1 = evt;
			_2 = ptrn;
			_3 = rf;
			_4 = ptrn2;
			_5 = rf2;
			priority = prior;
		}
	};

	/// <summary>
	/// Events up to LastRaceEvent are dropped while raceMode is false; Last sizes the effects
	/// array.
	/// </summary>
	public enum GameEvent
	{
		Slip,
		Collision,
		Warmup,
		Nitro,
		Redzone,
		GearSwitch,
		NearMiss,
		Shoot,
		Landing,
		LastRaceEvent,

		ButtonPress,
		UpgradePut,
		Last
	}

	class Effect
	{
		internal GameEvent gameEvt;
		internal VibraPattern descr;

		internal bool Custom { get { return (descr != null); } }
	}

	public float wheelSlippageSensitivity = 6.0f;

	/// <summary>
	/// Static, so it is shared across instances; created by the first Awake.
	/// </summary>
	private static Worker executor;
	private Effect[] effects;
	private bool raceMode = false;
	private bool patternsMuted = false;
	public float muteDuration = 0.5f;

	/// <summary>
	/// Seconds until FixedUpdate sends a second Stop. It is set to 0.1 whenever a stop is pushed,
	/// and reset to 0 by anything that starts vibrating, which cancels the pending stop.
	/// </summary>
	static float secondOff = 0;

	private bool x86Proc = false;

	private GameEvent lookingFor;

	/// <summary>
	/// Only the first instance builds the worker and the effect table; later instances leave
	/// _instance unchanged. The table has one entry for every GameEvent, including Last.
	/// </summary>
	void Awake()
	{
		if (_instance == null) {
			executor = new Worker(this);
			
			_instance = this;

			effects = new Effect[(int)GameEvent.Last + 1];
			for (var evt = GameEvent.Slip; evt <= GameEvent.Last; evt++)
				effects[(int)evt] = toEffect(evt);
		}
	}

	void Start()
	{
		// On x86 processors TouchSense is skipped and built-in effects fall back to
		// Handheld.Vibrate.
		x86Proc = (SystemInfo.processorType.IndexOf("x86") >= 0);

		if (!x86Proc) {
			TouchSense touchSense = TouchSense.instance;
			if (touchSense)
				touchSense.Void();
		}
	}

	/// <summary>
	/// ButtonPress picks a different list during a race; any event not listed falls back to deflt.
	/// </summary>
	List<Events> toEvent(GameEvent gevt)
	{
		switch (gevt) {
		case GameEvent.Collision:
			return collisionEffects;

		case GameEvent.ButtonPress:
			return (Race.IsRace() ? buttonPressesInGame : buttonPresses);

		case GameEvent.GearSwitch:
			return gearSwitchEffects;

		case GameEvent.NearMiss:
			return nearMisses;

		case GameEvent.UpgradePut:
			return upgradePut;

		case GameEvent.Shoot:
			return shoot;

		case GameEvent.Landing:
			return landing;

		default:
			return deflt;
		}
	}
			
	/// <summary>
	/// Makes millis and millisHi the same length by extending the shorter one with the longer one's
	/// tail values, then resets an out-of-range repeat index to 0. A null millisHi becomes an empty
	/// array and is then filled from millis. slippingPattern therefore gets millisHi {1, 40, 1,
	/// 140}, and lerping leaves its durations unchanged. Negative repeat values such as -1 are
	/// kept.
	/// </summary>
	private void CheckPattern(GameEvent gevt, ref int[] millis, ref int[] millisHi, ref int repeat)
	{
		if (millisHi == null)
			millisHi = new int[0];

		if (millis.Length != millisHi.Length) {
			Debug.Log("Wrong size for vibra descr " + gevt.ToString());
		}

		int[] pti, pto;
		// On equal lengths millisHi is treated as the input and nothing is added to it.
		bool ptiIsMillis = (millis.Length < millisHi.Length);

		if (ptiIsMillis) {
			pti = millis;
			pto = millisHi;
		}
		else {
			pto = millis;
			pti = millisHi;
		}

		List<int> pt1 = new List<int>(pti);
		while (pt1.Count < pto.Length)
			pt1.Add(pto[pt1.Count]);

		if (ptiIsMillis)
			millis = pt1.ToArray();
		else
			millisHi = pt1.ToArray();

		if (millis.Length <= repeat) {
			Debug.Log("Invalid repeat index for " + gevt.ToString());
			repeat = 0;
		}
	}

	/// <summary>
	/// Slip, Warmup, Redzone and Nitro get a custom pattern; every other event keeps descr null and
	/// plays as a built-in effect. CheckPattern edits the shared VibraPattern objects through ref,
	/// so the public pattern fields are changed too.
	/// </summary>
	Effect toEffect(GameEvent gevt)
	{
		Effect e = new Effect {
			gameEvt = gevt
		};

		switch (gevt) {
		case GameEvent.Slip:
			e.descr = slippingPattern;
			break;
		case GameEvent.Warmup:
			e.descr = rpmPattern;
			break;
		case GameEvent.Redzone:
			e.descr = redzonePattern;
			break;
		case GameEvent.Nitro:
			e.descr = nitroPattern;
			break;
		}

		if (e.descr != null) {
			CheckPattern(gevt, ref e.descr.millis, ref e.descr.millisHi, ref e.descr.repeatFrom);

			if (e.descr.restartPatterns)
				CheckPattern(gevt, ref e.descr.millis_restart, ref e.descr.millisHi_restart, ref e.descr.repeatFrom_restart);
		}

		return e;
	}

	/// <summary>
	/// The FindIndex predicate reads lookingFor, so find must set it before searching; the result
	/// is -1 if the event isn't stacked.
	/// </summary>
	int find(GameEvent item)
	{
		lookingFor = item;
		return patternsStack.FindIndex(LookForItem);
	}

	private bool LookForItem(RunnedEffect item)
	{
		return (item._1 == lookingFor);
	}

	/// <summary>
	/// Removing the top entry resumes the next one with its restart pattern. If the stack is then
	/// empty, a stop is pushed with a follow-up stop 0.1 s later. Removing a lower entry sends
	/// nothing, and nothing is sent while patterns are muted.
	/// </summary>
	void StopPatternEffect(GameEvent evt)
	{
		int idx = find(evt);

		bool topItem = false;
		if (idx != -1) {
			if (idx == patternsStack.Count - 1)
				topItem = true;

			patternsStack.RemoveAt(idx);
		}

		if (topItem) {
			if (!patternsMuted) {
				if (!_PlayTop(false)) {
					secondOff = 0.1f;
					executor.PushStop();
				}
			}
		}
	}

	/// <summary>
	/// Sends the top entry to the worker: its restart pattern when resuming and one exists,
	/// otherwise its first-play pattern. Returns false and arms the follow-up stop when the stack
	/// is empty.
	/// </summary>
	bool _PlayTop(bool firstPlay)
	{
		int idx = patternsStack.Count - 1;
		if (idx < 0) {
			secondOff = 0.1f;
			return false;
		}

		if (!firstPlay && patternsStack[idx]._4 != null)
			executor.PushPattern(patternsStack[idx]._5, patternsStack[idx]._4);
		else
			executor.PushPattern(patternsStack[idx]._3, patternsStack[idx]._2);
		
		secondOff = 0;

		return true;
	}

	/// <summary>
	/// Inserts the event if it is absent, then recomputes its durations from the intensity. It
	/// plays the entry only when it is on top and either a value changed or forced is set.
	/// </summary>
	void PlayEffect(VibraPattern pattern, GameEvent evt, float relativeValue, bool forced = false)
	{
		int idx = find(evt);
		bool topItem = false;
		bool fresh = false;

		if (idx != -1) {
			topItem = (idx == patternsStack.Count - 1);
		}
		else {
			topItem = true;
			idx = patternsStack.Count;

			// Walks down past entries of higher priority, so an equal priority goes above existing
			// ones. For example, with priorities [-1, 2, 5] and a new 3, idx starts at 3 and moves
			// to 2 past the 5. It stops at the 2, giving [-1, 2, 3, 5] with the new entry not on
			// top.
			while (idx > 0 && pattern.priority < patternsStack[idx - 1].priority) {
				idx--;
				topItem = false;
			}

			patternsStack.Insert(idx, new RunnedEffect(evt,
				new int[pattern.millis.Length], pattern.repeatFrom,
				(pattern.restartPatterns ? new int[pattern.millis_restart.Length] : null),
				pattern.repeatFrom_restart, pattern.priority));
			fresh = true;
		}

		RunnedEffect item = patternsStack[idx];
		bool changed = false;

		// Mathf.Lerp clamps relativeValue to 0..1; rpmPattern at 0.5 turns {1, 80} and {8, 40}
		// into {4, 60} after truncation. When restart patterns exist, the first-play array is only
		// filled on insertion, and later updates change just the restart array.
		if (pattern.millisHi != null) {
			if (fresh || !pattern.restartPatterns) {
				for (int i = 0; i < item._2.Length; i++) {
					int old = item._2[i];
					item._2[i] = (int)Mathf.Lerp(pattern.millis[i], pattern.millisHi[i], relativeValue);
					changed |= (old != item._2[i]);
				}
			}
			if (pattern.restartPatterns) {
				for (int i = 0; i < item._4.Length; i++) {
					int old = item._4[i];
					item._4[i] = (int)Mathf.Lerp(pattern.millis_restart[i], pattern.millisHi_restart[i], relativeValue);
					// On insertion the restart values don't count as a change, since the first
					// play uses _2.
					if (!fresh) {
						changed |= (old != item._4[i]);
					}
				}
			}
		}

		topItem = (topItem && (changed || forced));
		
		if (topItem && !patternsMuted) {
			_PlayTop(fresh);
		}
	}

	/// <summary>
	/// Blocks pattern playback for muteDuration while a built-in effect plays. Each run takes a new
	/// mutorId, so when runs overlap only the latest one unmutes and resumes the top pattern.
	/// </summary>
	IEnumerator MuteEffects()
	{
		patternsMuted = true;
		
		int uid = ++mutorId;
		yield return new WaitForSeconds(muteDuration);
		if (mutorId == uid) {
			patternsMuted = false;
			_PlayTop(false);
		}
	}

	int mutorId = 0;

	/// <summary>
	/// Debug coroutine that logs the stacked event names on each frame where the list differs from
	/// the last one logged.
	/// </summary>
	IEnumerator EffectsList()
	{
		var prev = new List<GameEvent>();
		for (;;) {
			yield return null;

			var curr = new List<GameEvent>();
			foreach (var s in patternsStack)
				curr.Add(s._1);

			bool not_similar = (curr.Count != prev.Count);
			if (!not_similar) {
				for (int i = 0; i < curr.Count; i++)
					not_similar |= (curr[i] != prev[i]);
			}

			if (not_similar) {
				string items = string.Empty;
				for (int i = 0; i < curr.Count; i++)
					items += curr[i].ToString() + ", ";

				Debug.Log("Vibra effects: " + items);
				prev = curr;
			}
		}
	}

	public static void PreloadHapticEffects() {}

	/// <summary>
	/// Turning vibration off drops all custom effects and stops the device.
	/// </summary>
	public static void UpdateVibraState(bool newState)
	{
		if (!_instance)
			return;

		if (!newState) {
			_instance.patternsStack.Clear();
			StopVibra();
		}
	}

	/// <summary>
	/// Plays a random upgrade pattern directly on the worker, bypassing both the stack and the mute
	/// window.
	/// </summary>
	public static void PlayUpgradeEffect()
	{
		if (!_instance || !Settings.Instance.vibraEnabled)
			return;

		if (_instance.upgradePatterns.Count > 0) {
			int idx = UnityEngine.Random.Range(0, _instance.upgradePatterns.Count);
			executor.PushPattern(-1, _instance.upgradePatterns[idx].millis);
		}
	}

	public static float WheelSlippageSensitivity()
	{
		if (!_instance)
			return 6.0f;

		return _instance.wheelSlippageSensitivity;
	}

	/// <summary>
	/// Starts or stops an event's effect. Custom patterns go through the stack, while built-in
	/// effects play once on start and ignore a stop. Outside raceMode, race events are dropped, and
	/// in DR4x4 mode custom ones are dropped as well.
	/// </summary>
	public static void SetEvent(GameEvent evt, bool state, float intensityParam = 0)
	{
		if (!_instance || !Settings.Instance.vibraEnabled)
			return;

		if (!_instance.raceMode && evt <= GameEvent.LastRaceEvent)
			return;

		Effect e = _instance.effects[(int)evt];
		if (_instance.vibraMode == VibraMode.DR4x4 && e.Custom)
			return;
		
		if (state) {
			if (e.Custom)
				_instance.PlayEffect(e.descr, evt, intensityParam, false);
			else
				_PlayBuiltinEffect(e.gameEvt);
		}
		else {
			if (e.Custom)
				_instance.StopPatternEffect(evt);
		}
	}

	public static void PlayBuiltinEffect(GameEvent evt)
	{
		if (!_instance || !Settings.Instance.vibraEnabled)
			return;

		if (!_instance.raceMode && evt <= GameEvent.LastRaceEvent)
			return;

		_PlayBuiltinEffect(evt);
	}

	/// <summary>
	/// Picks a random entry from the event's list; an empty list plays nothing.
	/// </summary>
	static void _PlayBuiltinEffect(GameEvent evt)
	{
		List<Events> events = _instance.toEvent(evt);
		if (events.Count > 0)
			_PlayBuiltinEffect(events[UnityEngine.Random.Range(0, events.Count)]);
	}

	public static void PlayBuiltinEffect(Events effectId)
	{
		if (_instance && Settings.Instance.vibraEnabled)
			_PlayBuiltinEffect(effectId);
	}

	/// <summary>
	/// Every built-in effect mutes the patterns for muteDuration and cancels any pending follow-up
	/// stop.
	/// </summary>
	static void _PlayBuiltinEffect(Events effectId)
	{
		_instance.StartCoroutine(_instance.MuteEffects());

		secondOff = 0;

		if (_instance.x86Proc) {
			Handheld.Vibrate();
			return;
		}

		TouchSense touchSense = TouchSense.instance;

		if (touchSense)
			touchSense.playBuiltinEffect((int)effectId);
	}

	public static void StopPlayingBuiltinEffect()
	{
		if (!_instance)
			return;

		if (!_instance.x86Proc) {
			TouchSense touchSense = TouchSense.instance;
			if (touchSense)
				touchSense.stopPlayingBuiltinEffect();
		}

		StopVibra();

	}

	/// <summary>
	/// Static stop used by the API: pushes a stop and arms the second stop 0.1 s later.
	/// </summary>
	static void StopVibra()
	{
		secondOff = 0.1f;
		executor.PushStop();
	}

	/// <summary>
	/// Leaves race mode and stops built-in effects, returning true only if race mode was on.
	/// clearStates empties the pattern stack and, together with stopVehicle, drops the vehicle
	/// logic. stopVehicle alone only pauses it.
	/// </summary>
	public static bool StopRaceEffects(bool clearStates = false, bool stopVehicle = false)
	{
		if (!_instance)
			return false;

		if (stopVehicle) {
			if (clearStates) {
				_instance.vehicleVibra = null;
				_instance.vehicle = null;
			}
		}

		if (stopVehicle && _instance.vehicleVibra != null)
			_instance.vehicleVibra.enable(false);

		if (clearStates)
			_instance.patternsStack.Clear();

		if (_instance && _instance.raceMode) {
			_instance.raceMode = false;
			StopPlayingBuiltinEffect();
			return true;
		}

		return false;
	}

	/// <summary>
	/// Re-enables the vehicle logic, turns race mode on and resumes the top pattern with its
	/// restart set.
	/// </summary>
	public static void RestoreRaceEffects()
	{
		if (!_instance)
			return;
		
		if (_instance.vehicleVibra != null)
			_instance.vehicleVibra.enable(true);

		if (_instance) {
			_instance.raceMode = true;
			_instance._PlayTop(false);
		}
	}

	/// <summary>
	/// While paused the worker refuses new vibrations, and any current one is stopped.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		executor.MuteState(pauseStatus);

		if (pauseStatus)
			StopPlayingBuiltinEffect();
	}

	/// <summary>
	/// secondOff shrinks by the physics step; with a 0.02 s step, 0.1 reaches zero after five steps
	/// and one more stop is pushed.
	/// </summary>
	void FixedUpdate()
	{
		if (secondOff > Mathf.Epsilon) {
			secondOff -= Time.fixedDeltaTime;
			if (secondOff <= Mathf.Epsilon) {
				executor.PushStop();
				secondOff = 0;
			}
		}

		if (vehicleVibra != null)
			vehicleVibra.vibrateLogic(rstage, vehicle, Time.fixedDeltaTime);
	}

	VehicleVibrationApi vehicleVibra = null;
	VehicleVibrationApi.Vehicle vehicle = null;
	RacingStage rstage;

	/// <summary>
	/// Only works in DR4x4 mode; the stage starts at STAGE_STARTING_RACE until UpateStage changes
	/// it.
	/// </summary>
	public static void InitVehicleVibra(CarDragRace car)
	{
		if (!_instance || _instance.vibraMode != VibraMode.DR4x4)
			return;

		_instance.rstage = RacingStage.STAGE_STARTING_RACE;
		_instance.vehicle = new VehicleVibrationApi.Vehicle(car);

		_instance.vehicleVibra = new VehicleVibrationApi();
	}

	public static void UpateStage(RacingStage stage)
	{
		if (!_instance)
			return;

		_instance.rstage = stage;
	}

	public static void UpdateVehicleSpining(bool state)
	{
		if (_instance && _instance.vehicle != null)
			_instance.vehicle.UpdateSpining(state);
	}

	/// <summary>
	/// Reports true before any worker exists; afterwards it is true only if the proxy reported a
	/// nonzero state.
	/// </summary>
	public static bool HasVibra()
	{
		if (executor == null) {
			Debug.Log("Vibra - no executor");
			return true;
		}

		return Worker.HasVibra();
	}

	public static void Vibrate(int milliseconds)
	{
		executor.PushStart(milliseconds);
	}
}
