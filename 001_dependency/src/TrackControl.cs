using UnityEngine;
using System.Collections.Generic;

// The race's lanes. With direction 0 the race runs from spline position 0 to 1, otherwise from 1
// to 0; progress and distance to finish follow it.
public class TrackControl : MonoBehaviour
{
	public enum Arrangement
	{
		Left,
		Right,
		Both
	}

	public struct TrackChoice
	{
		public int trackId;
		public bool available;
	}

	public CachedSpline[] tracks = new CachedSpline[0];
	public int direction;

	readonly List<Rearrange> rearranges = new List<Rearrange>();

	static TrackControl instance;

	public static TrackControl Instance
	{
		get { return instance ? instance : (instance = FindObjectOfType<TrackControl>()); }
	}

	void Awake()
	{
		if (!instance)
			instance = this;
	}

	void OnDestroy()
	{
		if (instance == this)
			instance = null;
	}

	public int Direction
	{
		get { return direction; }
	}

	public int TracksNum
	{
		get { return tracks.Length; }
	}

	public CachedSpline Track(int id)
	{
		return id >= 0 && id < tracks.Length ? tracks[id] : null;
	}

	public int FindTrack(CachedSpline spline)
	{
		return System.Array.IndexOf(tracks, spline);
	}

	public void Register(Rearrange rearrange)
	{
		if (!rearranges.Contains(rearrange))
			rearranges.Add(rearrange);
	}

	public float DirectionMultiplyer(TrackDirection dir)
	{
		return (dir == TrackDirection.FORWARD) == (direction == 0) ? 1f : -1f;
	}

	public CachedSpline.SplinePosition GetPositionOnTrack(Vector3 position, int id)
	{
		return tracks[id].GetPositionOnSpline(position, null);
	}

	// The tangent points the race's way, and the offset is positive to its right.
	public CachedSpline.SplinePosition GetTrackInfo(Vector3 position, int id, out float offset, out Vector3 point, out Vector3 tangent, CachedSpline.SplinePosition hint = null)
	{
		var result = tracks[id].GetPositionOnSpline(position, out offset, out point, out tangent, hint);
		float k = DirectionMultiplyer(TrackDirection.FORWARD);
		offset *= k;
		tangent *= k;
		return result;
	}

	// The nearest track, or the hinted one when it exists: its id, position and offset.
	public Tuple<int, CachedSpline.SplinePosition, float> GetTrack(Vector3 position, int hint, bool nearestInSpace = true)
	{
		Vector3 tangent;
		return Find(position, hint, nearestInSpace, out tangent);
	}

	public Tuple<int, CachedSpline.SplinePosition, float> GetTrackWithPos(Vector3 position, out Vector3 relDirection)
	{
		return Find(position, -1, true, out relDirection);
	}

	// nearestInSpace false compares only lateral offsets, so a track far ahead or behind can win.
	Tuple<int, CachedSpline.SplinePosition, float> Find(Vector3 position, int hint, bool nearestInSpace, out Vector3 tangent)
	{
		var result = Tuple.Create(-1, (CachedSpline.SplinePosition)null, 0f);
		tangent = Vector3.zero;
		float bestDist = float.MaxValue;
		for (int i = 0; i < tracks.Length; i++)
		{
			if (Track(hint) && i != hint)
				continue;
			float offset;
			Vector3 point, tan;
			var pos = GetTrackInfo(position, i, out offset, out point, out tan);
			float dist = nearestInSpace ? (point - position).sqrMagnitude : offset * offset;
			if (dist < bestDist)
			{
				bestDist = dist;
				tangent = tan;
				result = Tuple.Create(i, pos, offset);
			}
		}
		return result;
	}

	public float GetProgress(int id, float position)
	{
		return direction == 0 ? position : 1f - position;
	}

	public float GetProgress(IObstacle obstacle)
	{
		return GetProgress(obstacle.TrackId(), obstacle.Position());
	}

	public float DistanceToFinish(int id, float position)
	{
		return (1f - GetProgress(id, position)) * tracks[id].Length;
	}

	public float DistanceToFinish(IObstacle obstacle)
	{
		return DistanceToFinish(obstacle.TrackId(), obstacle.Position());
	}

	public float GetRaceLength()
	{
		return tracks.Length > 0 ? tracks[0].Length : 0f;
	}

	// Lane changes ahead of a car at position moving speed (spline units a second): those within
	// reach in horizon seconds are listed, and they are available when at least reactionTime away.
	public IEnumerable<TrackChoice> AvailableTracks(int id, float position, float speed, Arrangement side, float reactionTime, float horizon)
	{
		var from = Track(id);
		if (!from)
			yield break;
		float k = DirectionMultiplyer(TrackDirection.FORWARD);
		foreach (var r in rearranges)
		{
			if (!r)
				continue;
			CachedSpline to;
			if (r.from == from && r.mode != Rearrange.Mode.ToFrom)
				to = r.to;
			else if (r.to == from && r.mode != Rearrange.Mode.FromTo)
				to = r.from;
			else
				continue;
			int toId = FindTrack(to);
			float ahead = (r.Point(from) - position) * k;
			if (toId < 0 || ahead < 0f || ahead > Mathf.Abs(speed) * horizon)
				continue;
			Vector3 a, tan;
			from.GetPositionOnSpline(r.Point(from), out a, out tan);
			bool right = Vector3.Dot(to.GetPositionOnSpline(r.Point(to)) - a, Vector3.Cross(Vector3.up, tan)) * k > 0f;
			if ((side == Arrangement.Left && right) || (side == Arrangement.Right && !right))
				continue;
			yield return new TrackChoice { trackId = toId, available = ahead >= Mathf.Abs(speed) * reactionTime };
		}
	}
}
