/*
 * Base class for one stage in a chain of race stages, driven from the physics fixed update.
 * activate sets up camera followers, including a cloned follower and cloned player cars in split
 * screen. It registers with StagesManager, runs InitStage and then lets UpdateStage decide each
 * step whether to wait, move to next or end the game. moveNext and GameOver deactivate this stage
 * and activate the next one. StagesManager records the followers of an ended stage, so a later
 * stage can reuse them.
 */
using dependency;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StageBase : PhysicsHandler, IControllersHolder
{
    /// <summary>
    /// One follower per screen: index 0 for the first player and 1 for the second in split screen.
    /// It is indexed by CarDragRace.playerCarId.
    /// </summary>
    internal FollowerBase[] _stageFollowers;

	public enum StageEvent {
		None, 
		CarAcciedent,
		BossGone,
		BossDefeated,
		Busted,
		TimeEnded,
		NearMiss,
		GoodShift,
		PerfectShift,
		RevShift,
		GoodLaunch,
		PerfectLaunch,
        Jump,
        RaceOver,
        Finished,
        StartFlyOverEnd,
	}

	public enum UpdateStageState {
		Wait, 
		NextStage, 
		GameOver
	}

	public StageBase next;
	
	[SerializeField]
	private FollowerBase stageFollower;
	public FollowerBase failFollower;
	public SmoothSwitch cameraSwitch;
	public float switchTimeout = 0;

	public List<CarController> controllers;
	public List<ControllerGenerator> generators;

	public bool getPreviousFollower = false;
	public bool setupCarFromEvent = false;

	private EnabledControls _controls;

    public EnabledControls controls
    {
        get
        {
			// Lazily fetched or added on first access, so the component exists only if something
			// reads controls.
			if(!_controls)
				_controls = this.gameObject.GetOrCreate<EnabledControls>();
            return _controls;
        }
    }

    public bool stageActive { get; protected set; }

	public FollowerBase FollowerAccessor {
		get {
			return this.stageFollower;
		}
		set {
			this.stageFollower = value;
		}
	}

    public FollowerBase StageFollower(int id = 0)
    {
        return this._stageFollowers[id];
    }

    public FollowerBase StageFollower(CarDragRace car)
    {
        if (!car.isPlayerCar)
            return null;
        return this._stageFollowers[car.playerCarId];
    }

	/// <summary>
	/// Finds or creates the "_Generated" child that generators place their controllers under.
	/// </summary>
	public Transform nodeGenerated {
		get {
			var nodeGenerated = this.transform.FindChild("_Generated");
			if(!nodeGenerated) {
				nodeGenerated = new GameObject("_Generated").transform;
				nodeGenerated.parent = this.transform;
			}
			return nodeGenerated;
		}
	}


    protected virtual void PreActivate()
    {
       
    }

	public void activate() {
        PreActivate();

		if(failFollower != null) {
            RaceStats raceStats = RaceStats.Instance;
			// When the player's run was not a success, the fail follower replaces the normal one
			// before the follower array is built.
			if (!raceStats.GetCarStats("player").success)
				stageFollower = failFollower;
		}

        if (Settings.SplitScreen)
        {
            if (this.stageFollower == null)
            {
                // Without a follower, split screen leaves two null slots; getPreviousFollower
                // below may fill them from the last ended stage.
                _stageFollowers = new FollowerBase[2];
            }
            else
            {
                // The second follower is a clone driving the second main camera, parented beside
                // the original and bound to the second split player's car.
                _stageFollowers = new FollowerBase[2] { this.stageFollower, GameObject.Instantiate(stageFollower.gameObject).GetComponent<FollowerBase>() };
                _stageFollowers[0].carName = Race.SplitPlayerNames[0];
                _stageFollowers[1].controlled = Race.Instance.MainCameras[1].transform;
                _stageFollowers[1].carName = Race.SplitPlayerNames[1];
                _stageFollowers[1].transform.parent = this.stageFollower.transform.parent;
            }
        }
        else
            _stageFollowers = new FollowerBase[1] { this.stageFollower };

        var starage = StagesManager.instance;
		if(starage)
			starage.StageStarted(this);

        // The camera switch gets the driver of the last event's car only if a car name was already
        // set on it.
        if (cameraSwitch != null && cameraSwitch.additionSpeedCarName != string.Empty
			&& setupCarFromEvent && StagesManager.instance.lastEventFrom != null)
            cameraSwitch.additionSpeedCarName = StagesManager.instance.lastEventFrom.driverName;

		this.gameObject.SetActive(true);

		if(cameraSwitch) {
			cameraSwitch.Setup();
			// A positive switchTimeout delays the camera move by that many seconds; otherwise it
			// moves at once.
			if(switchTimeout > Mathf.Epsilon)
				StartCoroutine(EnableCameraSwitch(switchTimeout));
			else
				cameraSwitch.Move();
		}

		if(stageFollower == null && getPreviousFollower) {
			stageFollower = StagesManager.instance.prevFollower;
			_stageFollowers = StagesManager.instance.prevFolowers;
		}

		if(stageFollower != null) {
			if(setupCarFromEvent && StagesManager.instance.lastEventFrom != null) {
				var fcam = this.stageFollower as FixedCamera;
				if(fcam != null)
					fcam.carName = StagesManager.instance.lastEventFrom.driverName;
			}
            // Every follower slot is enabled, so all entries must be non-null at this point.
            for (int i = 0; i < _stageFollowers.Length; i++)
            {
                _stageFollowers[i].enabled = true;
            }
        }

		InitStage();
		stageActive = true;
	}

    IEnumerator EnableCameraSwitch(float timeout)
	{
		yield return new WaitForSeconds(timeout);
		cameraSwitch.Move();
	}

    /// <summary>
    /// Stops the stage if StagesManager no longer lists it, so that a stage left active stops
    /// acting.
    /// </summary>
    public override void FixedUpdateImpl() {
		// race stopped but FixedUpdate still going
		if(!stageActive)
			return;

		if(StagesManager.instance && !StagesManager.instance.StageActive(this)) {
			Debug.LogError("Invalid situation, stage not in active stages, but FixedUpdateImpl called");
			stageActive = false;
			gameObject.SetActive(false);
			return;
		}

        var state = UpdateStage();
		switch(state) {
		case UpdateStageState.NextStage:
			moveNext();
			break;
		case UpdateStageState.GameOver:
			GameOver();
			break;
		}	
	}

	protected void moveNext() {
		stageActive = false;
		// Followers stay enabled when the next stage uses the same stageFollower, so the camera
		// carries on without a break.
		if((stageFollower != null) && (next == null || stageFollower != next.stageFollower)) {
			for(int i = 0; i < _stageFollowers.Length; i++)
				_stageFollowers[i].enabled = false;
        } 
		// StageEnded runs after DeactivateStage and before next.activate, so the next stage can
		// take prevFollower and prevFolowers from this one.
		DeactivateStage();
        
		var starage = StagesManager.instance;
		if (starage)
			starage.StageEnded(this);
		
		if(next != null)
			next.activate();
		gameObject.SetActive(false);

		// One frame after the switch, the player's EventsProxy repeats its active input through
		// RepeatActive.
		var proxy = EventsProxy.holder.Resolve("player");
		if(proxy)
			proxy.StartCoroutine(RepeatInput(proxy));
	}


	IEnumerator RepeatInput(EventsProxy events)
	{
		yield return null;
		events.RepeatActive();
	}

	public virtual void OnEvent(StageEvent eventId, CarDragRace correspondingCar)
    {

    }

	public virtual void PredictFinish(bool playerAccident)
	{
	}

	protected virtual void InitStage() {
		foreach(var gen in generators)
			gen.Generate(ref controllers, nodeGenerated);

        if (Settings.SplitScreen)
        {
            // Count is captured first, so the second-player clones added in the loop are not
            // examined again. Clones are cached in StagesManager.SecondInstancies and reused on
            // later activations.
            int count = controllers.Count;
            for (int i = 0; i < count; i++)
            {
                var controller = controllers[i];
                if(controller.carName == Race.SplitPlayerNames[0])
                {
                    CarController secondCar;
                    if (!StagesManager.instance.SecondInstancies.TryGetValue(controller, out secondCar))
                    {
                        secondCar = GameObject.Instantiate(controller.gameObject).GetComponent<CarController>();
                        secondCar.carName = Race.SplitPlayerNames[1];
                        secondCar.transform.parent = controller.transform.parent;
                        StagesManager.instance.SecondInstancies[controller] = secondCar;
                    }
                    controllers.Add(secondCar);
                }
            }
        }

		foreach(CarController ctrl in controllers)
			ctrl.SetActive(true);		
	}

	protected virtual void GenerateControllersForCar(CarDragRace car)
	{
		foreach(var gen in generators)
			gen.GenerateFor(car, ref controllers, nodeGenerated);
	}

	protected virtual UpdateStageState UpdateStage() {
		return UpdateStageState.Wait;
	}


	protected virtual void FinishAll(bool result) {
		controllers.ForEach(ctrl => ctrl.Finished(result));
	}

	/// <summary>
	/// Controllers that KeepAlive are moved to this stage's parent and stay enabled after the stage
	/// object is deactivated. Generated ones are destroyed, and the rest are only deactivated.
	/// Unity's null check removes the destroyed entries from the list.
	/// </summary>
	protected virtual void DeactivateStage() {
		controllers.ForEach(ctrl => {
			if (ctrl.KeepAlive())
				ctrl.transform.parent = this.transform.parent;
			else
			{
                if (ctrl.IsGenerated)
				    GameObject.DestroyImmediate(ctrl.gameObject);
                else
                    ctrl.SetActive(false);
			}
		});
		controllers.RemoveAll(x => x == null || x.IsGenerated);
	}

	public virtual void GameOver() {
		var nextRaceOver = next;
		// Walks the chain for the first stage carrying a RaceOver component. If one is found, it
		// becomes next and moveNext jumps to it. Otherwise the stage shuts down without a
		// successor.
		while(nextRaceOver != null && nextRaceOver.GetComponent<RaceOver>() == null)
			nextRaceOver = nextRaceOver.next;

		FinishAll(false);
		DeactivateStage();

		if(nextRaceOver) {
			next = nextRaceOver;
			moveNext();
		} else {
            Deactivate();
		}
	}

	public void Deactivate() {
        var starage = StagesManager.instance;
        if (starage)
            starage.StageEnded(this);

        stageActive = false;
        gameObject.SetActive(false);
    }

    public List<CarController> Controllers()
    {
        return this.controllers;
    }

    /// <summary>
    /// Only player cars can switch. If the player's top camera is still the main camera, the new
    /// follower takes that camera over, and the slot is replaced.
    /// </summary>
    public void SwitchFollower(CarDragRace car, FollowerBase newFollower, bool instantSwitch)
    {
        if (!car || !car.isPlayerCar)
            return;
        if (this._stageFollowers[car.playerCarId] != null)
            this._stageFollowers[car.playerCarId].enabled = false;
        Camera cam = CamerasStack.Top(car.playerCarId);
        if (cam == Race.Instance.MainCameras[car.playerCarId])
            newFollower.SubstituteCamera(cam);
        this._stageFollowers[car.playerCarId] = newFollower;
        newFollower.enabled = true;
        FixedCamera self = newFollower as FixedCamera;
        if(self)
            self.instantSwitch = instantSwitch;
    }

    protected override float Priority()
    {
        return 1f;
    }
}
