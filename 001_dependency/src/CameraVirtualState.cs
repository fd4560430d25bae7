/*
 * Flag on a camera that CamerasStack sets to record whether the camera is logically active.
 */
using UnityEngine;

public class CameraVirtualState : MonoBehaviour {

    public bool virtualState;
}
