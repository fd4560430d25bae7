/*
 * Drives a traffic agent to reach its marker after a fixed number of seconds. Each frame its speed
 * is set to the remaining distance divided by the remaining time, and the SpeedControl is released
 * when the time runs out.
 */
using UnityEngine;
using dependency;

public class SpeedControlByTime : MonoBehaviour
{
    public SpeedControl control;
    public SpeedControlByProgress.ProgressInfo agentInfo = new SpeedControlByProgress.ProgressInfo();
    public float time = 1f;
    public bool initOnStart = true;

    TrackControl trackControl;
    TrafficAgent agent;
    float timeUntil;

    void Start()
    {
        trackControl = TrackControl.Instance;
        this.ResolveObject(out agent, agentInfo.name);
        agentInfo.Init(trackControl);
        timeUntil = time;
        control.StartController(this);
        float dist = trackControl.DistanceToFinish(agent);

        // With initOnStart, the first speed is applied at once through SetVelocityWithoutAcc.
        if (initOnStart) control.SetVelocityWithoutAcc((dist - agentInfo.to) / timeUntil);
    }

    void Update()
    {
        timeUntil -= Time.deltaTime;
        if (timeUntil < 0)
        {
            control.StopController(this);
            enabled = false;
            return;
        }

        float dist = trackControl.DistanceToFinish(agent);
        control.SetSpeed((dist - agentInfo.to) / timeUntil, this);
    }
}
