/*
 * The curve is built either from four given points, or from the end points plus directions scaled
 * by their distance apart. Arc length is then tabulated at 64 even parameter steps, so Move can
 * turn accumulated distance into a curve parameter by lookup and linear blending.
 */
using UnityEngine;

/// <summary>
/// A cubic Bezier path for a lane change, walked by distance: Move advances along it and reports
/// the new point and heading until the end is reached.
/// </summary>
public class BezierRearrange
{
	const int samples = 64;

	readonly Vector3 p0, p1, p2, p3;
	/// <summary>
	/// Cumulative chord length up to sample i; index 0 stays zero and the last entry is the total
	/// Length.
	/// </summary>
	readonly float[] lengths = new float[samples + 1];
	float travelled;

	public BezierRearrange(Vector3 start, Vector3 end, Vector3 control1, Vector3 control2)
	{
		p0 = start;
		p1 = control1;
		p2 = control2;
		p3 = end;
		Measure();
	}

	public BezierRearrange(Vector3 start, Vector3 startDir, Vector3 end, Vector3 endTan, float curveParam, float curveParam2)
	{
		float dist = Vector3.Distance(start, end);
		p0 = start;
		// Inner control points lie along the start direction and back along the end tangent, each
		// at the start-to-end distance times its parameter; e.g. distance 10 and curveParam 0.5
		// put p1 5 units ahead.
		p1 = start + startDir.normalized * dist * curveParam;
		p2 = end - endTan.normalized * dist * curveParam2;
		p3 = end;
		Measure();
	}

	public float Length
	{
		get { return lengths[samples]; }
	}

	public float Progress
	{
		get { return Length > 0f ? Mathf.Clamp01(travelled / Length) : 1f; }
	}

	void Measure()
	{
		var prev = p0;
		for (int i = 1; i <= samples; i++)
		{
			var p = Point((float)i / samples);
			lengths[i] = lengths[i - 1] + Vector3.Distance(prev, p);
			prev = p;
		}
	}

	Vector3 Point(float t)
	{
		float u = 1f - t;
		return u * u * u * p0 + 3f * u * u * t * p1 + 3f * u * t * t * p2 + t * t * t * p3;
	}

	Vector3 Tangent(float t)
	{
		float u = 1f - t;
		return 3f * u * u * (p1 - p0) + 6f * u * t * (p2 - p1) + 3f * t * t * (p3 - p2);
	}

	float ParamAt(float distance)
	{
		for (int i = 1; i <= samples; i++)
		{
			if (lengths[i] >= distance)
			{
				float seg = lengths[i] - lengths[i - 1];
				// Blends inside the sample span; e.g. lengths 2 and 4 at i=3 with distance 3 give
				// k 0.5 and t 2.5/64.
				float k = seg > 0f ? (distance - lengths[i - 1]) / seg : 0f;
				return (i - 1 + k) / samples;
			}
		}
		return 1f;
	}

	public bool Move(float distance, ref Vector3 position, ref Vector3 direction)
	{
		travelled += distance;
		// Reaching or passing the end returns false and leaves position and direction untouched.
		if (travelled >= Length)
			return false;
		float t = ParamAt(travelled);
		position = Point(t);
		direction = Tangent(t).normalized;
		return true;
	}

	public void DrawSplineGizmos(int steps)
	{
		for (int i = 0; i < steps; i++)
			Gizmos.DrawLine(Point((float)i / steps), Point((float)(i + 1) / steps));
	}
}
