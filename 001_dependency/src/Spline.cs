/*
 * Caches the positions of the non-null SplineNodes and a cumulative length table sampled 16 times
 * per segment. Every query calls Prepare, which builds that cache only when it is missing, so
 * moved, added or removed nodes show only after UpdateSpline. ToRaw turns a 0..1 parameter into
 * raw units (segment index plus local t) by binary search in the table. Raw and GetTangentToSpline
 * then evaluate that segment's cubic and its derivative.
 */
using UnityEngine;
using System.Collections.Generic;

// A Catmull-Rom curve through its nodes, parameterised by arc length: 0 at the first node, 1 at the
// last.
public class Spline : MonoBehaviour
{
	const int Steps = 16;

	public List<SplineNode> splineNodesArray = new List<SplineNode>();

	Vector3[] points;
	float[] lengths;

	public SplineNode[] SplineNodes
	{
		get { return splineNodesArray.FindAll(n => n).ToArray(); }
	}

	public float Length
	{
		get { Prepare(); return lengths[lengths.Length - 1]; }
	}

	public void UpdateSpline()
	{
		var nodes = SplineNodes;
		points = new Vector3[nodes.Length];
		for (int i = 0; i < nodes.Length; i++)
			points[i] = nodes[i].Position;
		// With 4 nodes there are 3 segments and 48 samples: lengths[0] stays 0 and lengths[48] is
		// the total. A single node gives one zero entry.
		int samples = Mathf.Max(points.Length - 1, 0) * Steps;
		lengths = new float[samples + 1];
		for (int i = 1; i <= samples; i++)
			lengths[i] = lengths[i - 1] + Vector3.Distance(Raw((i - 1f) / Steps), Raw((float)i / Steps));
	}

	public GameObject AddSplineNode()
	{
		var node = new GameObject("node_" + splineNodesArray.Count);
		node.transform.parent = transform;
		splineNodesArray.Add(node.AddComponent<SplineNode>());
		return node;
	}

	public void RemoveSplineNode(SplineNode node)
	{
		splineNodesArray.Remove(node);
	}

	public Vector3 GetPositionOnSpline(float param)
	{
		Prepare();
		return points.Length == 0 ? transform.position : Raw(ToRaw(param));
	}

	public Vector3 GetTangentToSpline(float param)
	{
		Prepare();
		if (points.Length < 2)
			return transform.forward;
		int seg;
		float t;
		Segment(ToRaw(param), out seg, out t);
		Vector3 p0, p1, p2, p3;
		Controls(seg, out p0, out p1, out p2, out p3);
		return 0.5f * ((p2 - p0) + 2f * t * (2f * p0 - 5f * p1 + 4f * p2 - p3) + 3f * t * t * (3f * p1 - p0 - 3f * p2 + p3));
	}

	/// <summary>
	/// Scans every step from start to end. Each of the iterations rounds then halves the step and
	/// tests that distance on both sides of the best so far, keeping the nearest point by squared
	/// distance.
	/// </summary>
	public float GetClosestPointParam(Vector3 point, int iterations, float start = 0f, float end = 1f, float step = 0.01f)
	{
		float best = start, bestDist = float.MaxValue;
		for (float p = start; p <= end + step * 0.5f; p += step)
			Closer(point, Mathf.Min(p, end), ref best, ref bestDist);
		for (int i = 0; i < iterations; i++)
		{
			step *= 0.5f;
			float mid = best;
			Closer(point, Mathf.Max(start, mid - step), ref best, ref bestDist);
			Closer(point, Mathf.Min(end, mid + step), ref best, ref bestDist);
		}
		return best;
	}

	void Closer(Vector3 point, float param, ref float best, ref float bestDist)
	{
		float d = (GetPositionOnSpline(param) - point).sqrMagnitude;
		if (d < bestDist)
		{
			bestDist = d;
			best = param;
		}
	}

	void Prepare()
	{
		if (lengths == null)
			UpdateSpline();
	}

	float ToRaw(float param)
	{
		if (lengths.Length < 2)
			return 0f;
		float target = Mathf.Clamp01(param) * lengths[lengths.Length - 1];
		int lo = 0, hi = lengths.Length - 1;
		while (hi - lo > 1)
		{
			int mid = (lo + hi) / 2;
			if (lengths[mid] <= target)
				lo = mid;
			else
				hi = mid;
		}
		float span = lengths[hi] - lengths[lo];
		// Example: a target one third of the way from lengths[20] to lengths[21] gives (20 +
		// 0.333) / 16 ≈ 1.27, which is segment 1 at t ≈ 0.27.
		return (lo + (span > 0f ? (target - lengths[lo]) / span : 0f)) / Steps;
	}

	void Segment(float raw, out int seg, out float t)
	{
		seg = Mathf.Clamp((int)raw, 0, points.Length - 2);
		t = raw - seg;
	}

	void Controls(int seg, out Vector3 p0, out Vector3 p1, out Vector3 p2, out Vector3 p3)
	{
		p1 = points[seg];
		p2 = points[seg + 1];
		// A missing neighbour at either end is mirrored through the end node.
		p0 = seg > 0 ? points[seg - 1] : 2f * p1 - p2;
		p3 = seg + 2 < points.Length ? points[seg + 2] : 2f * p2 - p1;
	}

	Vector3 Raw(float raw)
	{
		if (points.Length < 2)
			return points[0];
		int seg;
		float t;
		Segment(raw, out seg, out t);
		Vector3 p0, p1, p2, p3;
		Controls(seg, out p0, out p1, out p2, out p3);
		return 0.5f * (2f * p1 + t * (p2 - p0) + t * t * (2f * p0 - 5f * p1 + 4f * p2 - p3) + t * t * t * (3f * p1 - p0 - 3f * p2 + p3));
	}
}
