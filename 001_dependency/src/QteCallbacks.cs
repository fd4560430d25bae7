/*
 * Collects start and finish listeners for QteAction and calls them either at once or after a
 * delay, through coroutines. Assigning onStart or onFinish appends to a list rather than replacing
 * it, and no listener is ever removed. On finish, the delay is the success or failure delay, or
 * with resultAtEventEnd the time left until the event's scheduled end. Listeners receive the state
 * reduced to a bool that is true only for Success.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QteCallbacks : MonoBehaviour
{
	public bool resultAtEventEnd;
	public float startEventDelay;
	public float successEventDelay;
	public float failureEventDelay;

	List<System.Action<QteAction>> _onStart = new List<System.Action<QteAction>>();
	List<System.Action<QteAction, bool, float>> _onFinish = new List<System.Action<QteAction, bool, float>>();

	public System.Action<QteAction> onStart
	{
		set {
			_onStart.Add(value);
		}
	}

	public System.Action<QteAction, bool, float> onFinish
	{
		set {
			_onFinish.Add(value);
		}
	}

    public void OnStart(QteAction sender) {
		if(_onStart.Count == 0) {
			return;
		}

		var timeout = startEventDelay;
		// A delay at or below float.Epsilon calls the listeners synchronously inside
		// QteAction.Start.
		if(timeout <= float.Epsilon)
		{
			foreach(var onS in _onStart) {
				onS(sender);
			}
			return;
		}

		StartCoroutine(CallStart(sender, timeout));
    }

	void DoAction(System.Action<QteAction, bool, float> act, QteAction sender, bool state, float timeout, float progress)
	{
		if(act == null) {
			return;
		}

		if(timeout <= float.Epsilon)
		{
			act(sender, state, progress);
			return;
		}

		StartCoroutine(CallResult(act, sender, state, timeout, progress));
	}

	IEnumerator CallResult(System.Action<QteAction, bool, float> act, QteAction sender, bool state, float timeout, float progress)
	{
		yield return new WaitForSeconds(timeout);
		act(sender, state, progress);
	}

	IEnumerator CallStart(QteAction sender, float timeout)
	{
		yield return new WaitForSeconds(timeout);
		foreach(var onS in _onStart) {
			onS(sender);
		}
	}

    public void OnFinish(QteAction sender, QteAction.State s, float progress) {
		if(_onFinish.Count == 0) {
			return;
		}

		if(s == QteAction.State.Success)
		{
			// UntilEnd is negative when the event ran past its end, so DoAction then calls the
			// listeners immediately.
			var timeout = (resultAtEventEnd) ? sender.UntilEnd : successEventDelay;

			foreach(var onF in _onFinish) {
				DoAction(onF, sender, true, timeout, progress);
			}
		}
		else {
			var timeout = (resultAtEventEnd) ? sender.UntilEnd : failureEventDelay;
			foreach(var onF in _onFinish) {
				DoAction(onF, sender, false,  timeout, progress);
			}
		}
    }
}
