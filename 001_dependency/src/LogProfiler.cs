/*
 * Profiling hooks whose constructor and both methods do nothing.
 */
using UnityEngine;

public class LogProfiler {
    public LogProfiler(string message, int framesPerLog = 100) {
        // ignored
    }

    public void OnEnter() {
        // ignored
    }

    public void OnLeave() {
        // ignored
    }
}
