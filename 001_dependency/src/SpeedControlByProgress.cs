/*
 * Adjusts a traffic agent's speed so it reaches its marker when a named car reaches its own
 * marker. Entering volume resolves the agent, measures both markers as distances to the finish and
 * starts the SpeedControl; entering volumeOff stops it. While active, Update estimates the car's
 * time to its marker from its closing rate and gives the agent the speed that covers its remaining
 * distance in that time. Control ends once the car passes its marker or crashes.
 */
using UnityEngine;
using System;
using dependency;

public class SpeedControlByProgress : MonoBehaviour
{
    [Serializable]
    public class ProgressInfo
    {
        public string name;
        public Transform progressTo;

        internal float to;
        internal float prevDist;

        /// <summary>
        /// Estimates the seconds until dist drops to `to` from how much it shrank since the last
        /// call. With prevDist 110, dist 100 and timeDelta 0.5, speed is 20 and the result is 5. It
        /// returns 0 once dist is below `to`, and every call updates prevDist.
        /// </summary>
        public float TimeUntil(float dist, float timeDelta)
        {
            if (dist < to)
            {
                prevDist = dist;
                return 0;
            }

            float speed = (prevDist - dist) / timeDelta;
            float timeUntil = (dist - to) / speed;

            prevDist = dist;

            return timeUntil;
        }

        public void Init(TrackControl trackControl)
        {
            var pos = trackControl.GetTrack(progressTo.position, -1);
            to = trackControl.DistanceToFinish(pos._1, pos._2.globalPosition);
        }
    }

    public SpeedControl control;
    public ProgressInfo carInfo;
    public ProgressInfo agentInfo;
    public Collider volume;
    public Collider volumeOff;

    CarDragRace car;
    TrackControl trackControl;
    TrafficAgent agent;
    bool controlEnabled;
    float prevDist;


    void Start()
    {
        car = CarDragRace.holder.Resolve(carInfo.name);
        trackControl = TrackControl.Instance;
        car.SetupTriggerReaction(OnTrigger);
    }

    void OnTrigger(Collider coll)
    {
        if (!controlEnabled && coll == volume)
        {
            this.ResolveObject(out agent, agentInfo.name);
            carInfo.Init(trackControl);
            agentInfo.Init(trackControl);
            controlEnabled = true;
            control.StartController(this);
            // The distance tracked before activation seeds the first estimate.
            carInfo.prevDist = prevDist;
        }

        if (coll == volumeOff)
        {
            controlEnabled = false;
            control.StopController(this);
        }
    }

    void Update()
    {
        if (!controlEnabled)
        {
            if (car.obstacle != null)
                prevDist = trackControl.DistanceToFinish(car.obstacle);
            return;
        }

        float deltaT = Time.deltaTime;
        float carDist = trackControl.DistanceToFinish(car.obstacle);

        float timeUntil = carInfo.TimeUntil(carDist, deltaT);

        if (carDist > carInfo.to && !car.crashed)
        {
            if (timeUntil > 0)
            {
                float dist = trackControl.DistanceToFinish(agent);
                control.SetSpeed((dist - agentInfo.to) / timeUntil, this);
            }
        }
        else
        {
            control.StopController(this);
            controlEnabled = false;
        }
    }
}
