/*
 * Links two splines for TrackControl, which this component registers with on Awake. Point gives
 * the posP of the TrackPoint tied to either spline. Because of ExecuteInEditMode, registration
 * also happens in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Rearrange : MonoBehaviour
{
    public CachedSpline from;
    public CachedSpline to;
    [SerializeField]
    private TrackPoint fromP;
    [SerializeField]
    private TrackPoint toP;
    [Range(0.01f, 10f)]
    public float activationDistance;
    public Rearrange.Mode mode;
    public bool trackProgress = false;
    public bool byCarPosition;

    public float Point(CachedSpline f)
    {
        // Any spline other than from or to yields 0.
        if (f == this.from) return this.fromP.posP;
        return f != this.to ? 0f : this.toP.posP;
    }

    void Awake()
    {
        var track = TrackControl.Instance;
        if (track)
            track.Register(this);
    }

    /// <summary>
    /// Called by a TrackPoint being disabled, so that a stale reference isn't kept; Point will then
    /// fail on the cleared side.
    /// </summary>
    public void OnDisableP(TrackPoint p)
    {
        if (p == fromP)
            fromP = null;
        if (p == toP)
            toP = null;
    }

    public enum Mode
    {
        Auto,
        FromTo,
        ToFrom,
    }
}
