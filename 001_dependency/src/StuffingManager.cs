/*
 * Pools prefab copies and hands them to placeholder points along the track, near the player car.
 * Each StuffingInstance records its track progress on Start and reports when it is enabled or
 * disabled. StuffingManager sorts placeholders by progress and pre-instantiates a fixed number of
 * copies per prefab. Each Update it reclaims copies from placeholders that fell too far behind the
 * car, and gives free copies to the active placeholders ahead of it, in progress order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Object=UnityEngine.Object;

public class StuffingInstance : MonoBehaviour
{
	public UnityEngine.Object prefab;
	public bool forced = false;

    public bool PlaceholderActive
	{
		get
		{
			return placeholderActive;
		}
	}

	public float AtProgress
	{
		get
		{
			return atProgress;
		}
	}

	public bool InstanceSet
	{
		get
		{
			return instanceSet;
		}
	}

	public bool NeedInstance
	{
		get
		{
			// True only for an enabled placeholder that holds no copy yet.
			return placeholderActive && !instanceSet;
		}
	}

	private float atProgress = 0;
    private bool instanceSet = false;
    private bool placeholderActive = false;

	private GameObject inst;

	/// <summary>
	/// Projects the placeholder onto the closest track and stores that track's progress value,
	/// which is later used for sorting.
	/// </summary>
	public void Init(TrackControl track)
	{
		Vector3 relDirection;
		var tracked = track.GetTrackWithPos(transform.position, out relDirection);
		atProgress = track.GetProgress(tracked._1, tracked._2.globalPosition);
	}

	public void SetupInstance(GameObject inst)
	{
		this.inst = inst;
        if (inst)
        {
            inst.transform.parent = transform;
            inst.transform.localRotation = Quaternion.identity;
            inst.transform.localPosition = Vector3.zero;
            instanceSet = true;
        }
        else
        {
            Debug.LogError("Null inst");
        }
    }

	/// <summary>
	/// Returns the held copy and marks it unset; returns null if nothing is held. The copy stays
	/// parented here until another placeholder takes it.
	/// </summary>
	public GameObject Unsetup()
	{
		if(!instanceSet)
			return null;
		instanceSet = false;
		return inst;
	}

    /// <summary>
    /// Disabling always returns the held copy to the pool through the manager.
    /// </summary>
    void OnDisable()
    {
        placeholderActive = false;
        var manager = StuffingManager.Instance;
        if (manager)
            manager.Unsetup(this);
    }

    void OnEnable()
    {
        placeholderActive = true;
        // Only forced placeholders ask for a copy as soon as they are enabled; the others wait for
        // Update.
        if (!forced)
            return;
        var manager = StuffingManager.Instance;
        if (manager)
            manager.Setup(this);
    }
}

public class StuffingManager : MonoBehaviour
{
	[Serializable]
	public class StaffingInfo
	{
		public Object prefab;
		public int instanciesNum;
		public List<StuffingInstance> instancies = new List<StuffingInstance>();

		internal List<GameObject> freeInsts;
		internal List<StuffingInstance> sorted;
		internal int startIdx;
	}

	public List<StaffingInfo> staffing = new List<StaffingInfo>();
	public float carBackOffset = 50;

	private float initialPos;
	private CarDragRace playerCar;
	private TrackControl track;

	private static StuffingManager instance;
	public static StuffingManager Instance
	{
		get
		{
			return instance;
		}
	}

	void Awake()
	{
		if(instance == null)
			instance = this;
		else
			Debug.LogError("StuffingManager not uniq in " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }

	private List<StuffingInstance> toEnable = new List<StuffingInstance>();

	IEnumerator Start()
	{
		// Setup is deferred to the end of the first frame before the track and the player car are
		// resolved.
		yield return new WaitForEndOfFrame();
		track = TrackControl.Instance;
        playerCar = CarDragRace.holder.Resolve("player");
        
		foreach(var stuff in staffing)
		{
			stuff.instancies.RemoveAll(f => f == null);
			foreach(var inst in stuff.instancies)
				inst.Init(track);
			// Placeholders are sorted by progress so that startIdx can skip those already behind
			// the car.
			stuff.sorted = new List<StuffingInstance>(stuff.instancies);
			stuff.sorted.Sort((a,b) => a.AtProgress.CompareTo(b.AtProgress));
			stuff.freeInsts = new List<GameObject>();
			for(int i = 0; i < stuff.instanciesNum; i++)
			{
				var inst = Instantiate(stuff.prefab, Vector3.zero, Quaternion.identity) as GameObject;
				stuff.freeInsts.Add(inst);
			}
		}

		// Serves placeholders that asked for a copy before playerCar was known.
		foreach(var toSetup in toEnable)
			Setup(toSetup);
	}

	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	public void Unsetup(StuffingInstance inst)
	{
		if (!inst.InstanceSet)
		{
			toEnable.Remove(inst);
			return;
		}
		// Every staffing entry with the same prefab receives the returned copy.
		for(int i = staffing.Count - 1; i >= 0; i--)
		{
			if(staffing[i].prefab == inst.prefab)
				staffing[i].freeInsts.Add(inst.Unsetup());
		}
	}

	public void Setup(StuffingInstance inst)
	{
		// Until the player car is resolved, requests are queued and served at the end of Start.
		if(!playerCar)
		{
			toEnable.Add(inst);
			return;
		}
		if (inst.InstanceSet)
			return;

		for(int i = staffing.Count - 1; i >= 0; i--)
		{
			if(staffing[i].prefab == inst.prefab)
			{
				if(staffing[i].freeInsts.Count > 0)
				{
					inst.SetupInstance(staffing[i].freeInsts.Pop());
				}
				else for(int j = staffing[i].startIdx; j < staffing[i].sorted.Count; j++)
				{
					if(staffing[i].sorted[j].InstanceSet)
					{
						inst.SetupInstance(staffing[i].sorted[j].Unsetup());
						break;
					}
				}
			}
		}
	}

	void Update()
	{
		if(!playerCar)
			return;
		var carProgress = playerCar.obstacle == null ? initialPos : track.GetProgress(playerCar.obstacle);
		// carBackOffset is in track length units. Example: offset 50 on a 1000-long race and car
		// progress 0.4 give a cutoff of 0.4 - 0.05 = 0.35.
		var minSafeProgress = carProgress - carBackOffset / track.GetRaceLength();
		foreach(var stuff in staffing)
		{
			for(int i = stuff.startIdx; i < stuff.sorted.Count; i++)
			{
				if(stuff.sorted[i].AtProgress < minSafeProgress)
				{
					// startIdx moves past each placeholder behind the cutoff, so that placeholder
					// isn't scanned again. Its copy goes back to the pool.
					stuff.startIdx++;
					if(stuff.sorted[i].InstanceSet)
						stuff.freeInsts.Add(stuff.sorted[i].Unsetup());
				}
				else
				{
					// Once the pool is empty, the placeholders further ahead wait for a later
					// frame.
					if(stuff.freeInsts.Count == 0)
						break;
					if(stuff.sorted[i].NeedInstance)
						stuff.sorted[i].SetupInstance(stuff.freeInsts.Pop());
				}
			}
		}
	}
}
