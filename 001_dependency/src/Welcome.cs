/*
 * Opening stage that waits for the player to press gas. It moves to the next stage once every
 * follower reports ready. A press that arrives before the followers are ready is remembered and
 * checked again each frame. ExternRedy triggers the same wait from code, optionally after a delay.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Welcome : StageBase {
	public EventsProxy proxy;

	bool pressed;

	/// <summary>
	/// Replaces the inherited Awake with nothing.
	/// </summary>
	public override void Awake() {
        // NOP
    }

    protected override void PreActivate()
    {
        // On a tournament launch restart, the next stage's follower is used here as well.
        if (Tournament.current && Tournament.current.LaunchRestart && next)
        {
            FollowerAccessor = next.FollowerAccessor;
        }
    }

	protected override void InitStage() {
		ControllersInjection.CheckForRequiredControllers(this);
		base.InitStage();
        if (!Settings.SplitScreen)
        {
            // In split screen no GAS handler is registered, so only ExternRedy can start the race.
            proxy = EventsProxy.holder.Resolve("player");
            proxy.Add(EventIds.GAS, Redy);
        }
        pressed = false;
	}

    protected override void DeactivateStage()
    {
        // Only the GAS subscription is removed; the base controller cleanup is not run for this
        // stage.
        if (!Settings.SplitScreen)
            proxy.Remove(EventIds.GAS, Redy);
    }

    void Update() {
		if(pressed && Ready())
			moveNext();
	}

	bool Ready() {
        for (int i = 0; i < _stageFollowers.Length; i++)
            if (!_stageFollowers[i].IsReady())
            {
                return false;
            }
		return true;
	}

	/// <summary>
	/// Releases of the gas are ignored. A press moves on at once when every follower is ready;
	/// otherwise Update moves on as soon as they become ready.
	/// </summary>
	void Redy(EventIds id, bool state, float pressure) {
        if (!state)
            return;
        
        if (!Ready())
            pressed = true;
        else
            moveNext();
    }

    IEnumerator DelayedRedy(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        pressed = true;
    }

    public void ExternRedy(float timeout)
    {
        // A non-positive timeout sets pressed at once.
        if(timeout > 0)
            StartCoroutine(DelayedRedy(timeout));
        else
            pressed = true;
    }
}
