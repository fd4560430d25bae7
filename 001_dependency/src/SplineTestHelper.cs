/*
 * Editor gizmo harness for CachedSpline lookups. It can snap the object onto an owner spline and
 * draw the tracks TrackControl offers from there, two levels deep. It compares a position lookup
 * that reuses the previous result against a fresh one, and can draw cached sample points near the
 * match.
 */
using UnityEngine;

public class SplineTestHelper : MonoBehaviour {
	public TrackControl track;

	public CachedSpline owner;
	public CachedSpline spline;
	private CachedSpline.SplinePosition pos;
	public GUIText distance;

	public float currPoss;

	public bool drawCachedPoints;

	public int itersNum = 10;
	public int pointsToDraw = 10;

	public float virtualSpeed = 50;
	/// <summary>
	/// Returns virtualSpeed divided by the track's length, so 50 on a track of length 200 gives
	/// 0.25; track id -1 gives 0.
	/// </summary>
	private float speed(int t){
		if (t == -1) {
			return 0;
		}
		return virtualSpeed / track.Track (t).Length;
	}

	void OnDrawGizmos(){
		if (this.spline == null) {
			return;
		}
		// The cache is rebuilt on every gizmo draw, before any lookup.
		this.spline.CreateCache (null, false);

		if (owner != null) {
			CachedSpline.SplinePosition realPos = null;
			// realPos is filled by this call and read below as the starting position for the track
			// queries.
			transform.position = owner.GetPointOnSpline (transform.position, ref realPos);
			if (track) {

				var myTrack = track.GetTrack(transform.position, -1, false);
				foreach (var which in track.AvailableTracks(myTrack._1, realPos.globalPosition, speed(myTrack._1), TrackControl.Arrangement.Both, 0.5f, 1)) {
					Gizmos.color = which.available ? Color.yellow : Color.gray;
					Vector3 nextPoint, nextTangent; float tPercent;
					var nP = track.GetTrackInfo(transform.position, which.trackId, out tPercent, out nextPoint, out nextTangent);
					Gizmos.DrawCube(nextPoint, Vector3.one);
					Gizmos.DrawLine(nextPoint, transform.position);
					// Second level: tracks reachable from each first-level track, drawn smaller,
					// black when available, green otherwise.
					foreach (var nWhich in track.AvailableTracks(which.trackId, nP.globalPosition, speed(which.trackId), TrackControl.Arrangement.Both, 0.5f, 1)) {
						Gizmos.color = nWhich.available ? Color.black : Color.green;
						track.GetTrackInfo(transform.position, nWhich.trackId, out tPercent, out nextPoint, out nextTangent);
						Gizmos.DrawCube (nextPoint, Vector3.one * 0.5f);
						Gizmos.DrawLine (nextPoint, transform.position);
					}
				}
			}
		}

		currPoss = this.spline.spline.GetClosestPointParam (transform.position, itersNum, 0, 1, 0.01f);
		var someNewSolution = this.spline.spline.GetPositionOnSpline(currPoss);

		Vector3 p, t;
		float percentage;
		pos = this.spline.GetPositionOnSpline (transform.position, out percentage, out p, out t, pos);

		Vector3 p_t, t_t;
		float percentage_t;
		var pos_t = this.spline.GetPositionOnSpline (transform.position, out percentage_t, out p_t, out t_t);

		if (drawCachedPoints) {
			DrawCachedPoints (pos_t.globalPosition);	
		}

		Gizmos.color = Color.blue;
		Gizmos.DrawSphere (transform.position, 0.5f);
		Gizmos.DrawLine (someNewSolution, transform.position);
		if (pos_t.Equals (pos)) {
			Gizmos.color = Color.green;
			Gizmos.DrawLine (transform.position, p);
			Gizmos.DrawSphere (p, 0.5f);
		} else {
			Gizmos.color = Color.red;
			Gizmos.DrawLine (transform.position, p);
			Gizmos.DrawSphere (p, 0.5f);
			Gizmos.color = Color.cyan;
			Gizmos.DrawLine (transform.position, p_t);
			Gizmos.DrawSphere (p_t, 0.5f);
		}
		if (distance) {
			distance.text = percentage.ToString ();
		}
	}

	void DrawCachedPoints(float currPoss){
		Gizmos.color = Color.yellow;
		foreach (var part in spline.parts) {
			if (part.SegmentStart <= currPoss && currPoss <= part.SegmentEnd) {
				// Maps the position to a sample index within the part: segment 2 to 4, position 3
				// and 100 points give index 50.
				var approxPos = (int)(((currPoss - part.SegmentStart) / (part.SegmentEnd - part.SegmentStart)) * part.points.Length);
				// With integer division, pointsToDraw 10 gives offsets -5 to 4, and 5 gives -2 to
				// 1.
				for (int sh = -pointsToDraw / 2; sh < pointsToDraw / 2; sh++) {					
					// Offsets that fall outside the point array are skipped.
					if ((0 <= approxPos + sh) && (approxPos + sh < part.points.Length)) {
						Gizmos.DrawSphere (part.points [approxPos + sh].p, 0.5f);
					}
				}
			}
		}
	}


}
