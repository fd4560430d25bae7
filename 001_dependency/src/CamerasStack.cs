/*
 * Keeps one stack of cameras per player, with the race's main camera at the bottom, and treats the
 * top entry as the active view. Push and Pop only queue requests. Update applies each player's
 * queue in order, deactivating the old top, activating the new one and running their callbacks. A
 * single hidden instance is created on first use, so Settings and Race.Instance must be ready by
 * then. Activation does not switch Unity cameras; instead, SetCameraState copies poses onto the
 * main camera or hands stage followers a substitute.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CamerasStack : MonoBehaviour {
	struct StackObject {
		public Camera camera;
		public Action onActivate;
		public Action onDeactivate;
	}

	List<StackObject>[] stacks;
	Camera[] substitutors;
	static CamerasStack instance;

	struct _Action {
		public Camera cam;
		public bool add;
		public Action onActivate;
		public Action onDeactivate;
	}
	List<_Action>[] actionsForPlayer;
	private bool inited;

	/// <summary>
	/// The camera gets a CameraVirtualState if it lacks one, and that state is returned so the
	/// caller can see whether the camera is on top. forceUpdate applies every pending request now
	/// instead of on the next frame. A null camera is logged and nothing is queued.
	/// </summary>
	public static CameraVirtualState Push(Camera cam, int playerId, Action onActivate = null, Action onDeactivate = null, bool forceUpdate = false) {
		if (instance == null) {
			instance = new GameObject("__CamerasStack").AddComponent<CamerasStack>();
			instance.Init();
		}
		if (cam == null) {
			Debug.Log("Null cam in stack");
			return null;
		}
		var virtualState = cam.GetComponent<CameraVirtualState>();
		if (virtualState == null)
			virtualState = cam.gameObject.AddComponent<CameraVirtualState>();
		
		instance.actionsForPlayer[playerId].Add(new _Action { cam = cam, add = true, onActivate = onActivate, onDeactivate = onDeactivate });
		if (forceUpdate) {
			instance.Update();
		}
		return virtualState;
	}

	public static void Pop(Camera cam, int playerId) {
		if (instance == null) {
			instance = new GameObject("__CamerasStack").AddComponent<CamerasStack>();
			instance.Init();
		}
		instance.actionsForPlayer[playerId].Add(new _Action { cam = cam, add = false });
	}

	/// <summary>
	/// Guarded so that Start and the static entry points can both call it. Split screen gives two
	/// players, and otherwise there is one. Each stack is seeded with that player's main camera,
	/// and the substitute cameras start disabled.
	/// </summary>
	private void Init() {
		if (inited)
			return;
		inited = true;
		if (Settings.SplitScreen) {
			stacks = new[] { new List<StackObject>(), new List<StackObject>() };
			actionsForPlayer = new[] { new List<_Action>(), new List<_Action>() };
			substitutors = new[] { new GameObject("_subCam1").AddComponent<Camera>(), new GameObject("_subCam2").AddComponent<Camera>() };
		} else {
			stacks = new[] { new List<StackObject>() };
			actionsForPlayer = new[] { new List<_Action>() };
			substitutors = new[] { new GameObject("_subCam1").AddComponent<Camera>() };
		}
		stacks[0].Add(new StackObject { camera = Race.Instance.MainCameras[0] });
		substitutors[0].enabled = false;
		if (Settings.SplitScreen) {
			stacks[1].Add(new StackObject { camera = Race.Instance.MainCameras[1] });
			substitutors[1].enabled = false;
		}
	}

    void Start() {
		Init();
	}

	/// <summary>
	/// SetCameraState returns the previous flag, so onDeactivate runs only when the top camera was
	/// marked active. Likewise, Activate runs onActivate only when the camera was not marked
	/// active.
	/// </summary>
	void Deactivate(int playerId) {
		var stack = stacks[playerId];
		var state = SetCameraState(stack[stack.Count - 1].camera, playerId, false);
		if (state) {
			if (stack[stack.Count - 1].onDeactivate != null)
				stack[stack.Count - 1].onDeactivate();
		}
	}

	void Activate(int playerId) {
		var stack = stacks[playerId];
		var state = SetCameraState(stack[stack.Count - 1].camera, playerId, true);
		if (!state) {
			if (stack[stack.Count - 1].onActivate != null)
				stack[stack.Count - 1].onActivate();
		}
	}

	void Update() {
		for (int i = 0; i < actionsForPlayer.Length; i++) {
			var actionsList = actionsForPlayer[i];
			var stack = stacks[i];

			for (int j = 0; j < actionsList.Count; j++) {
				var act = actionsList[j];
				if (act.add) {
					// The current top is deactivated before every push, even a push of the same
					// camera.
					Deactivate(i);
					// A camera already in the stack moves to the top. A match at index 0 is not
					// removed, so pushing the base camera adds a second entry.
					int idx = stack.FindIndex(so => so.camera == act.cam);
					if (idx > 0) {
						stack.RemoveAt(idx);
                    }

					stack.Add(new StackObject { camera = act.cam, onActivate = act.onActivate, onDeactivate = act.onDeactivate });
				} else {
					int idx = stack.FindIndex(so => so.camera == act.cam);
					if (idx >= 0) {
						// Popping a camera below the top just removes it; only removing the top
						// camera deactivates it.
						if (idx == stack.Count - 1) {
							Deactivate(i);
						}
						stack.RemoveAt(idx);
					}
				}
			}

			// After a frame with any requests, the resulting top is activated once and the queue
			// is emptied.
			if (actionsList.Count > 0) {
				Activate(i);
				actionsList.Clear();
			}
		}
	}

	/// <summary>
	/// Reads the top entry without applying queued requests, and relies on the instance already
	/// existing.
	/// </summary>
	public static Camera Top(int playerId) {
		var stack = instance.stacks[playerId];
		return stack[stack.Count - 1].camera;
	}

	/// <summary>
	/// Stores the new state on the camera's CameraVirtualState and returns its previous value, or
	/// false if the camera has none.
	/// </summary>
	public static bool SetCameraState(Camera cam, int playerId, bool state) {
		if (instance == null) {
			instance = new GameObject("__CamerasStack").AddComponent<CamerasStack>();
			instance.Init();
		}
		var updated = false;
		var virtualState = cam.GetComponent<CameraVirtualState>();
		if (virtualState != null) {
			updated |= virtualState.virtualState;
			virtualState.virtualState = state;
		}
        var mainCam = Race.Instance.MainCameras[playerId];
		var substituteCam = instance.substitutors[playerId];
		// For the main camera, each current stage's follower for this player is handed the main
		// camera when activating, or the substitute when deactivating. The camera handed over then
		// takes the pose of the camera the follower returns.
		if (cam == mainCam) {
			for (int i = 0; i < StagesManager.CurrentStages().Count; i++) {
				var stage = StagesManager.CurrentStages()[i];
				var follower = stage.StageFollower(playerId);
                if (follower) {
                    substituteCam = state ? mainCam : substituteCam;
					var substituted = follower.SubstituteCamera(substituteCam);
					if (substituted) {
						substituteCam.transform.position = substituted.transform.position;
						substituteCam.transform.rotation = substituted.transform.rotation;
					}
                }
            }
		} else {
			// Activating any other camera copies its pose into the main camera, which stays the
			// rendering camera; deactivating it changes nothing.
			if (state) {
				mainCam.transform.position = cam.transform.position;
				mainCam.transform.rotation = cam.transform.rotation;

				// Switches PostProcessor to this player's context, reassigns activeCamera to
				// itself, and then restores the saved context.
				var postProcessingSaved = PostProcessor.instance.SelectActiveContext(playerId); // Force camera update
				PostProcessor.instance.activeCamera = PostProcessor.instance.activeCamera;
				PostProcessor.instance.SelectActiveContext(postProcessingSaved);
			}
		}
		return updated;
	}

    /// <summary>
    /// Clears the static reference so the next static call builds a new instance.
    /// </summary>
    void OnDestroy() {
        if (instance == this)
            instance = null;
    }
}
