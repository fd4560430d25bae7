/*
 * CreateCache samples the Spline once into points evenly spaced in parameter, each with position,
 * unit tangent and parameter, and groups them into parts. Every nearest-point query builds the
 * cache first if it is absent. The nearest sample is found by a full scan or by walking from a
 * hint, then refined by projecting onto its neighbouring segments. Callers feed the returned
 * SplinePosition back in as the next hint.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// A Spline sampled every pointStep units, in parts of partSize points, for nearest-point queries.
public class CachedSpline : MonoBehaviour
{
	public class SplinePosition
	{
		public float globalPosition;
		internal int index;

		/// <summary>
		/// Equal only when both the sample index and the parameter match; hashing on the index
		/// alone stays consistent with that.
		/// </summary>
		public override bool Equals(object obj)
		{
			var other = obj as SplinePosition;
			return other != null && other.index == index && other.globalPosition == globalPosition;
		}

		public override int GetHashCode()
		{
			return index;
		}
	}

	public struct CachedPoint
	{
		public Vector3 p;
		public Vector3 t;
		public float param;
	}

	public class Part
	{
		public float SegmentStart;
		public float SegmentEnd;
		public CachedPoint[] points;
	}

	public Spline spline;
	public float pointStep = 1f;
	public int partSize = 64;
	[NonSerialized] public List<Part> parts;

	CachedPoint[] all;

	public float Length
	{
		get { return Curve.Length; }
	}

	Spline Curve
	{
		get { return spline ? spline : (spline = GetComponent<Spline>()); }
	}

	public void CreateCache(Action<float> progress, bool force)
	{
		if (all != null && !force)
			return;
		Curve.UpdateSpline();
		// At least two samples; e.g. length 10 with step 1 gives 11 points, covering both ends.
		int count = Mathf.Max(2, Mathf.CeilToInt(spline.Length / pointStep) + 1);
		all = new CachedPoint[count];
		parts = new List<Part>();
		for (int i = 0; i < count; i++)
		{
			float u = (float)i / (count - 1);
			all[i] = new CachedPoint { p = spline.GetPositionOnSpline(u), t = spline.GetTangentToSpline(u).normalized, param = u };
		}
		// Neighbouring parts share a boundary point; e.g. 130 points with partSize 64 give parts
		// 0–64, 64–128 and 128–129.
		for (int first = 0; first < count - 1; first += partSize)
		{
			int last = Mathf.Min(first + partSize, count - 1);
			var part = new Part { points = new CachedPoint[last - first + 1], SegmentStart = all[first].param, SegmentEnd = all[last].param };
			Array.Copy(all, first, part.points, 0, part.points.Length);
			parts.Add(part);
			if (progress != null)
				progress((float)last / (count - 1));
		}
	}

	// The offset is signed: positive to the right of the tangent. A hint makes the search walk from
	// the hinted point to the nearest local minimum instead of scanning the whole spline.
	public SplinePosition GetPositionOnSpline(Vector3 position, out float offset, out Vector3 point, out Vector3 tangent, SplinePosition hint = null)
	{
		CreateCache(null, false);
		int best = 0;
		if (hint != null)
		{
			// The walk stops at the first local minimum, which need not be the global one where
			// the spline passes near itself.
			best = Mathf.Clamp(hint.index, 0, all.Length - 1);
			while (true)
			{
				if (best > 0 && Dist(best - 1, position) < Dist(best, position))
					best--;
				else if (best < all.Length - 1 && Dist(best + 1, position) < Dist(best, position))
					best++;
				else
					break;
			}
		}
		else
		{
			for (int i = 1; i < all.Length; i++)
				if (Dist(i, position) < Dist(best, position))
					best = i;
		}
		float param = all[best].param, bestDist = float.MaxValue;
		point = all[best].p;
		tangent = all[best].t;
		// Tests the segments on either side of the nearest sample; e.g. best 5 tests 4–5 and 5–6,
		// while best 0 tests only 0–1.
		for (int i = Mathf.Max(best - 1, 0); i < Mathf.Min(best + 1, all.Length - 1); i++)
		{
			var a = all[i];
			var b = all[i + 1];
			var ab = b.p - a.p;
			// A zero-length segment projects to its start point.
			float k = ab.sqrMagnitude > 0f ? Mathf.Clamp01(Vector3.Dot(position - a.p, ab) / ab.sqrMagnitude) : 0f;
			var q = a.p + ab * k;
			if ((q - position).sqrMagnitude < bestDist)
			{
				bestDist = (q - position).sqrMagnitude;
				point = q;
				param = Mathf.Lerp(a.param, b.param, k);
				tangent = Vector3.Lerp(a.t, b.t, k).normalized;
			}
		}
		// The normal is horizontal, so height differences add nothing to the offset.
		offset = Vector3.Dot(position - point, Vector3.Cross(Vector3.up, tangent).normalized);
		// The index is the nearest sample's, not the refined segment's, and seeds the next hint.
		return new SplinePosition { globalPosition = param, index = best };
	}

	public SplinePosition GetPositionOnSpline(Vector3 position, SplinePosition hint)
	{
		float offset;
		Vector3 point, tangent;
		return GetPositionOnSpline(position, out offset, out point, out tangent, hint);
	}

	/// <summary>
	/// Reads the Spline directly, without the cache.
	/// </summary>
	public void GetPositionOnSpline(float param, out Vector3 point, out Vector3 tangent)
	{
		point = Curve.GetPositionOnSpline(param);
		tangent = spline.GetTangentToSpline(param).normalized;
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		return Curve.GetPositionOnSpline(param);
	}

	public Vector3 GetPointOnSpline(Vector3 position)
	{
		SplinePosition hint = null;
		return GetPointOnSpline(position, ref hint);
	}

	public Vector3 GetPointOnSpline(Vector3 position, ref SplinePosition hint)
	{
		float offset;
		Vector3 point, tangent;
		hint = GetPositionOnSpline(position, out offset, out point, out tangent, hint);
		return point;
	}

	float Dist(int i, Vector3 position)
	{
		return (all[i].p - position).sqrMagnitude;
	}
}
