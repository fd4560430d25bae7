/*
 * A timed input event. Start records the actor and the start time, fires the start callback and,
 * in Repeat mode, sums the repeat items into duration. After that the caller feeds frame time to
 * Update and input to ProcessPress, and both return Active until the event resolves. Each mode
 * resolves its own way: Simple succeeds on its first listed control, Repeat fails if presses come
 * too slowly, and LongPress succeeds once a control is held long enough. Entering the optional
 * finishVolume ends the event with success. Finish detaches the volume listener and passes the
 * state and progress to the callbacks object.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class QteAction : TableItem
{
	public enum Mode
	{
		/// <summary>
		/// Succeeds on the first press of controls[0] and fails on timeout; wrong keys are ignored.
		/// </summary>
		Simple = 0,
		Dummy = 1,	// does not check any keys, ends when time is over
		/// <summary>
		/// Succeeds at the end of duration unless the gap between presses grows too long.
		/// </summary>
		Repeat = 2,
		LongPress = 3,	// holding pressure at once (see longPressureTime)
	}

	public enum State
	{
		Fail,
		Active,
		Success
	}	
		
	public Mode mode;
	/// <summary>
	/// time is the start offset, exposed as from, and time + duration as to; in Repeat mode Start
	/// overwrites duration with the sum of the repeat items.
	/// </summary>
	public float time, duration, timeScale = 1;
	public float gapValue, gapTime;
	public int priority;
	public State onFail;

	public CameraPOI generatedPoi;
	public CameraSettings camera;
	public List<Race.Controls> controls;
	public bool combineWithNext;
	public RouteChange routeChange;

	public QteCallbacks callback;

	[Serializable]
	public class RepeatInfo
	{
		/// <summary>
		/// firstPressIn bounds the wait for the first press, duration is this item's share of the
		/// event, and frequency sets the allowed gap between presses to 1/frequency seconds, e.g.
		/// frequency 4 allows 0.25 s.
		/// </summary>
		public float firstPressIn;
		public float duration;
		public float frequency;
	}

	public List<RepeatInfo> repeatInfo;
	public float longPressureTime;							// used in LOngPress mode only
	public Collider finishVolume;							// optional trigger collider

	#region CameraSettings
	[Serializable]
	public class CameraSettings
	{
		public float cameraDelay;
		public float switchTimeIn;
		public float switchTimeOut;
		public float heightOffset;
		
		public PostProcessorParams ppParams;
		internal Transform poi;

		public CameraSettings() { }

		/// <summary>
		/// A field-by-field copy, so each QteAction copy owns a separate CameraSettings object
		/// while poi and ppParams are assigned as they stand.
		/// </summary>
		public CameraSettings(CameraSettings src)
		{
			cameraDelay = src.cameraDelay;
			switchTimeIn = src.switchTimeIn;
			switchTimeOut = src.switchTimeOut;
			heightOffset = src.heightOffset;
			poi = src.poi;
			ppParams = src.ppParams;
		}
	}
	#endregion

	public QteAction()
	{
		camera = new CameraSettings();	
		controls = new List<Race.Controls>();
	}

	/// <summary>
	/// Copies the configuration. controls and repeatInfo get new lists (a null repeatInfo becomes
	/// empty), but the RepeatInfo entries themselves, callback, generatedPoi, routeChange and
	/// finishVolume are shared. Runtime fields such as timer and pressed are not copied.
	/// </summary>
	public QteAction(QteAction src)
	{
		this.mode = src.mode;		
		this.time = src.time;
		this.duration = src.duration;		
		this.gapValue = src.gapValue;
		this.gapTime = src.gapTime;

		this.generatedPoi = src.generatedPoi;
		this.camera = new CameraSettings(src.camera);
		this.controls = new List<Race.Controls>(src.controls);
		this.timeScale = src.timeScale;
		this.combineWithNext = src.combineWithNext;
		this.routeChange = src.routeChange;

		this.priority = src.priority;
		this.callback = src.callback;
		this.repeatInfo = (src.repeatInfo == null) ? new List<RepeatInfo>() : new List<RepeatInfo>(src.repeatInfo);
		this.finishVolume = src.finishVolume;
		this.longPressureTime = src.longPressureTime;
		this.onFail = src.onFail;
	}
		
	/// <summary>
	/// Runtime state. timer counts event time, and pressTimer counts time since the last press in
	/// Repeat and LongPress modes.
	/// </summary>
	float timer, pressTimer;
	float startedAt;
	Collider actor;
	QteAction next;
	int itemIdx;
	float itemEnd;
	float timeToAction;
	bool finishedByVolume;
	bool pressed;

	public Collider Actor { get{return actor;}}
	public QteAction Next { get {return next;}}
	public float StartedAt { get { return startedAt;}}
	/// <summary>
	/// Measured by Time.time from startedAt; it turns negative once the scheduled end has passed.
	/// </summary>
	public float UntilEnd { get {return (startedAt + duration - Time.time);}}

	internal Transform CameraPoi {get {return generatedPoi ? generatedPoi.transform : null;}}
	internal float from { get { return time; } }
	internal float to { get { return time + duration; } }

	/// <summary>
	/// The common exit of Update and ProcessPress. It removes the volume listener added in Start,
	/// reports to the callbacks object, and returns s so callers can return its result directly.
	/// </summary>
	State Finish(State s, float progress)
	{
		if(finishVolume != null)	TriggerExt.UnsetupTriggerReaction(actor, OnActorVolume);

		if(callback != null) {
			callback.OnFinish(this, s, progress);
		}

		return s;
	}

	public bool RearrangeAction()
	{
		// Looks at only the first control.
		return (controls.Count >= 1 && controls[0] == Race.Controls.REARRANGE);
	}

	
	public void Start(Collider actor, QteAction next = null, QteCallbacks forced = null)
	{
		this.actor = actor;
		this.next = next;
		startedAt = Time.time;

		if(forced != null) {
			callback = forced;
		}

		if(callback != null) {
			callback.OnStart(this);
		}

		// Repeat mode needs a non-empty repeatInfo. With item durations 1 and 2, duration becomes
		// 3. itemEnd is the cumulative end of the current item. With firstPressIn 0.5 and
		// frequency 4, the first press may come after max(0.5, 0.25) = 0.5 s.
		if(mode == Mode.Repeat)
		{
			itemIdx = 0;
			itemEnd = repeatInfo[0].duration;
			timeToAction = Mathf.Max(repeatInfo[0].firstPressIn, 1f / repeatInfo[0].frequency);
			duration = 0;
			foreach(var ri in repeatInfo) {
				duration += ri.duration;
			}
		}

		finishedByVolume = false;
		// Registered on the actor and removed once finishVolume is entered or the action finishes.
		if(finishVolume != null)	TriggerExt.SetupTriggerReaction(actor, OnActorVolume);
	}

	/// <summary>
	/// Only sets a flag; the next Update turns it into Success.
	/// </summary>
	void OnActorVolume(Collider collider)
	{
		if(collider == finishVolume)
		{
			TriggerExt.UnsetupTriggerReaction(actor, OnActorVolume);
			finishedByVolume = true;
		}
	}
	
	public State Update(float elapsed)
	{
		if(finishedByVolume) {
			return Finish(State.Success, 1);
		}

		timer += elapsed;	pressTimer += elapsed;
		switch(mode)
		{
			case Mode.Repeat:
				// Advances to the item whose span contains timer. With durations 1 and 2 and timer
				// 1.2, itemIdx becomes 1 and itemEnd becomes 3. The last item stays current after
				// its end.
				while(timer > itemEnd && itemIdx < repeatInfo.Count - 1)
					itemEnd += repeatInfo[++itemIdx].duration;
				if(pressTimer > timeToAction) {
					// Progress is the share of the event that has passed, e.g. timer 1.5 of
					// duration 3 gives 0.5.
					return Finish(State.Fail, (timer/duration));
				}
				break;
			case Mode.LongPress:
				// ProcessPress restarts pressTimer on each press or release, so success comes once
				// a control has been held for longPressureTime.
				if(pressed && pressTimer > longPressureTime) {
					return Finish(State.Success, 1);
				}
				break;
		}

		if(timer > duration) {
			// On timeout Simple fails, and LongPress unless a control is held; Dummy and Repeat
			// succeed.
			return Finish((mode == Mode.Simple || (mode == Mode.LongPress && !pressed)) ? State.Fail : State.Success, 1);
		}

		return State.Active;
	}

	public State ProcessPress(Race.Controls control, bool isPressed, float pressure)
	{
		switch(mode)
		{
			case Mode.Simple:
				if(controls.Count > 0 && controls[0] == control) {
					return Finish(State.Success, 1);
				}					
				break;
			case Mode.Repeat:
				// Each press restarts the gap, and the next allowed gap comes from the current
				// item's frequency.
				pressTimer = 0;
				timeToAction = 1f / repeatInfo[itemIdx].frequency;
				break;
			case Mode.LongPress:
				pressed = isPressed;
				pressTimer = 0;
				break;
		}
		return State.Active;
	}
}
