/*
 * Times a batch of spline lookups once at Start and logs the elapsed real time. Generate fills the
 * batch with random spline indices and parameters from 0 to 1 and must run before Start.
 */
using UnityEngine;

public class SplinesPerformanceTest : MonoBehaviour {

	[System.Serializable]
	public struct TestPoint{
		[SerializeField] public int t;
		[SerializeField] public float p;
	}

	public TestPoint[] testPoints;
	public CachedSpline[] splines;

	public void Generate(CachedSpline[] splines, int pointsNum){
		this.splines = splines;
		testPoints = new TestPoint[pointsNum];
		for (int i = 0; i < pointsNum; i++) {
			// The integer Random.Range excludes its upper bound, so every index is valid.
			testPoints[i].t = Random.Range(0, splines.Length);
			testPoints[i].p = Random.Range(0f, 1f);
		}
	}

	// Use this for initialization
	void Start () {
		var bTime = Time.realtimeSinceStartup;
		foreach (var test in testPoints) {
			Vector3 bestP, bestT;
			splines[test.t].GetPositionOnSpline(test.p, out bestP, out bestT);
			float nextAt;
			// A second lookup by position on the spline half the array away; with 4 splines, index
			// 1 queries index 3.
			splines[(test.t + splines.Length / 2) % splines.Length].GetPositionOnSpline(bestP, out nextAt, out bestP, out bestT); 
		}
		var delta = Time.realtimeSinceStartup - bTime;
		Debug.Log ("Splines Test time: " + delta);
	}
	

}
