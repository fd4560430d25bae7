/*
 * Marks stretches of track splines as alternative finishes, each counting as a success or a
 * failure. On Start, every finish point is projected onto its listed splines and stored per track
 * index of TrackControl. The finish stretch runs from that point to the spline's end, or from the
 * start to that point, depending on the race direction. Finished and PredictFinish then answer for
 * a track index and a spline position.
 */
using System.Collections.Generic;
using UnityEngine;

public class AlternativeFinish : MonoBehaviour {
    /// <summary>
    /// One entry per TrackControl track, indexed the same way as FindTrack's result; entries never
    /// set up keep settuped false.
    /// </summary>
    private AlternativeFinish.TrackInfo[] tracks;
    public List<AlternativeFinish.FinishInfo> finishes;

    /// <summary>
    /// Only the first finish registered on a track is kept; later ones are logged and ignored.
    /// Splines that TrackControl doesn't know (index -1) are skipped.
    /// </summary>
    private void Set(Transform point, TrackControl control, CachedSpline track, bool status)
    {
        int num = control.FindTrack(track);
        if (num == -1)
            return;
        if (this.tracks[num].settuped)
        {
            Debug.Log("Track " + track.name + "already settuped");
        }
        else
        {
            CachedSpline.SplinePosition positionOnSpline = track.GetPositionOnSpline(point.position, null);
            this.tracks[num].settuped = true;
            this.tracks[num].result = status;
            // Example: the finish projects to globalPosition 0.8. With Direction 0 the range is
            // [0.8, 1]; otherwise it is [0, 0.8].
            if (control.Direction == 0)
            {
                this.tracks[num].from = positionOnSpline.globalPosition;
                this.tracks[num].to = 1f;
            }
            else
            {
                this.tracks[num].from = 0.0f;
                this.tracks[num].to = positionOnSpline.globalPosition;
            }
        }
    }

    private void Start()
    {
        TrackControl instance = TrackControl.Instance;
        // Must run after TrackControl has its tracks, since the array size and FindTrack indices
        // both come from it.
        this.tracks = new AlternativeFinish.TrackInfo[instance.tracks.Length];
        foreach (AlternativeFinish.FinishInfo finish in this.finishes)
        {
            foreach (CachedSpline track in finish.okFinish)
                this.Set(finish.finish, instance, track, true);
            foreach (CachedSpline track in finish.failFinish)
                this.Set(finish.finish, instance, track, false);
        }
    }

    public bool Finished(int track, float position, out bool succedded)
    {
        // succedded carries the stored result even when the position is still outside the range,
        // so callers must check the return value first.
        succedded = false;
        if (track == -1 || !this.tracks[track].settuped)
            return false;
        succedded = tracks[track].result;
        return this.tracks[track].from <= position && position <= this.tracks[track].to;
    }

    public bool PredictFinish(int track, float position, out bool succedded, out float distance)
    {
        distance = 0f;
        succedded = false;
        // Returns true for any track that has a finish, whether or not it is reached. Example:
        // range [0.8, 1] and position 0.5 give distance min(0.3, 0.5) = 0.3.
        if (track == -1 || !tracks[track].settuped)
            return false;
        succedded = tracks[track].result;
        distance = Mathf.Min(
            Mathf.Abs(tracks[track].from - position),
            Mathf.Abs(position - tracks[track].to)
        );
        return true;
    }

    [System.Serializable]
    public class FinishInfo
    {
        public Transform finish;
        public List<CachedSpline> okFinish;
        public List<CachedSpline> failFinish;
    }

    private struct TrackInfo
    {
        internal bool settuped;
        internal float from;
        internal float to;
        internal bool result;
    }
}
