using UnityEngine;

// A scripted change between route1 and route2 (see RearrangeController); its points on both routes
// are made at Awake where missing.
public class RouteChange : MonoBehaviour
{
	public CachedSpline route1;
	public CachedSpline route2;
	[SerializeField] TrackPoint point1;
	[SerializeField] TrackPoint point2;
	public bool useKeypoints;
	public Transform p1;
	public Transform p2;
	public float curveParam = 0.3f;
	public float curveParam2 = 0.3f;
	public AnimationCurve additionalRotation;
	public float angleSpeed = 180f;
	public WheelsFx fxs;

	public float posOnRoute1
	{
		get { return point1 ? point1.posP : 0f; }
	}

	public float posOnRoute2
	{
		get { return point2 ? point2.posP : 0f; }
	}

	void Awake()
	{
		if (route1 && !point1)
			TrackPoint.Create(ref point1, route1, this);
		if (route2 && !point2)
			TrackPoint.Create(ref point2, route2, this);
	}
}
