/*
 * Spins the main thread for millisecondsToWait of real time each frame, adding a fixed CPU cost to
 * every frame.
 */
using UnityEngine;

public class CpuBoundEmulator : MonoBehaviour {
    [SerializeField]
    float millisecondsToWait = 10f;

    void Update() {
        float time = Time.realtimeSinceStartup;
        do {
            //busy wait until millisecondsToWait expires
        } while (Time.realtimeSinceStartup - time < millisecondsToWait * 0.001f);
    }
}
