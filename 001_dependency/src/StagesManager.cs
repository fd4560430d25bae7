/*
 * Singleton that tracks the active stages and routes race events. An event first goes to the
 * processors registered for its id, in order, and the first to return true consumes it. Otherwise
 * every current stage gets the event. While stages are being notified, starts, ends and new events
 * are queued. They are applied in order afterwards, and the queued events are then replayed.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

public class StagesManager : MonoBehaviour
{
    public static StagesManager instance;

    public delegate bool EventProcessor(CarDragRace car, StageBase.StageEvent sevent);

    /// <summary>
    /// Per event id, the processors in registration order; a processor added twice is called twice.
    /// </summary>
    private Dictionary<StageBase.StageEvent, List<EventProcessor>> processors = new Dictionary<StageBase.StageEvent, List<EventProcessor>>();

    private List<StageBase> currentStages = new List<StageBase>();
    internal FollowerBase[] prevFolowers;
    internal FollowerBase prevFollower;
    internal CarDragRace lastEventFrom = null;

    /// <summary>
    /// Maps each first-player car controller to its split-screen clone, so InitStage reuses clones
    /// across activations.
    /// </summary>
    public Dictionary<CarController, CarController> SecondInstancies { get; private set; }

    /// <summary>
    /// Queued stage starts (true) and ends (false), kept while currentStages is being iterated so
    /// the list isn't changed during the loop.
    /// </summary>
    List<Tuple<bool, StageBase>> actions = new List<Tuple<bool, StageBase>>();
    bool insideEnum = false;
    Queue<Tuple<StageBase.StageEvent, CarDragRace>> delayedEvents = new Queue<Tuple<StageBase.StageEvent, CarDragRace>>();

    public static void SetupProcessor(EventProcessor processor, StageBase.StageEvent sevent)
    {
        List<EventProcessor> list;
        if (!instance.processors.TryGetValue(sevent, out list))
        {
            list = new List<EventProcessor>();
            instance.processors.Add(sevent, list);
        }
        list.Add(processor);
    }

    public static List<StageBase> CurrentStages()
    {
        return instance.currentStages;
    }

    public static void RemoveProcessor(EventProcessor processor, StageBase.StageEvent sevent)
    {
        List<EventProcessor> list;
        if (instance.processors.TryGetValue(sevent, out list))
            list.Remove(processor);
    }

    void Awake()
    {
        // A second instance throws, leaving the first one in place.
        if (instance != null)
            throw new System.InvalidOperationException("Dubplicated StagesManager");
        instance = this;
        SecondInstancies = new Dictionary<CarController, CarController>();
    }

    void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    public void StageStarted(StageBase stage)
    {
        if (insideEnum)
            actions.Add(Tuple.Create(true, stage));
        else
            currentStages.Add(stage);
    }

    public void StageEnded(StageBase stage)
    {
        // The follower data is recorded at once, even during notification, so the stage activated
        // next can read it.
        prevFolowers = stage._stageFollowers;
        prevFollower = stage.FollowerAccessor;
        if (insideEnum)
        {
            actions.Add(Tuple.Create(false, stage));
        }
        else
            currentStages.Remove(stage);
    }

    public bool StageActive(StageBase stage)
    {
        return currentStages.Contains(stage);
    }

    public static void ProcessEvent(StageBase.StageEvent eventId, CarDragRace correspondingCar)
    {
        instance.OnEvent(eventId, correspondingCar);
    }

    public void OnEvent(StageBase.StageEvent eventId, CarDragRace correspondingCar)
    {
        if (insideEnum)
        {
            delayedEvents.Enqueue(Tuple.Create(eventId, correspondingCar));
            return;
        }
        // Events without a car keep the earlier lastEventFrom.
        if (correspondingCar != null)
            lastEventFrom = correspondingCar;
        List<EventProcessor> list;
        bool handled = false;
        if (processors.TryGetValue(eventId, out list))
        {
            foreach(var proc in list)
            {
                if(proc(correspondingCar, eventId))
                {
                    handled = true;
                    break;
                }
            }
        }
        // A consumed event never reaches the stages. Stage changes are applied before the queued
        // events are replayed, so replayed events see the new stage set.
        if (!handled)
        {
            insideEnum = true;
            foreach (var stage in currentStages)
                stage.OnEvent(eventId, correspondingCar);
            insideEnum = false;
            foreach (var action in actions)
            {
                if (action._1)
                    currentStages.Add(action._2);
                else
                    currentStages.Remove(action._2);
            }
            actions.Clear();
            while(delayedEvents.Count > 0)
            {
                var tuple = delayedEvents.Dequeue();
                // Each replay goes through OnEvent again, so it may itself be consumed by a
                // processor or queue further events.
                OnEvent(tuple._1, tuple._2);
            }
        }
    }
}
