/*
 * Keeps, for every track in TrackControl, this object's remaining distance to the finish and its
 * progress. If owner is set, Update first snaps the object onto that spline, then refreshes both
 * lists. A frame is skipped until the object moves away from the last processed position.
 */
using UnityEngine;
using System.Collections.Generic;


public class TrackProgressHelper : MonoBehaviour
{

	public List<float> 	distance;
	public List<float> 	progress;
	public TrackControl tracks;
	
	public CachedSpline owner;
	private CachedSpline.SplinePosition prev;

	void Start () 
	{
		tracks = TrackControl.Instance;
		
		distance = new List<float>();
		progress = new List<float>();
		
		
		// Adds one slot per track so that Update can write by track index.
		for(int i=0;i<tracks.tracks.Length;i++)
		{
			distance.Add(0);
			progress.Add(0);
			
		}
		
	}

	Vector3 processed;


	// Update is called once per frame
	void Update ()
	{

        // Unless Distance2 from the last processed position reaches 1, the per-track queries are
        // skipped.
        if (ObjectExtensions.Distance2(transform.position, processed) < 1)return;



		if(owner != null){
			// prev is passed by ref, so the previous spline position carries over between frames.
			transform.position = owner.GetPointOnSpline(transform.position,ref prev);
		}

		for(int i=0;i<tracks.TracksNum;i++)
		{
			var sp_pos = tracks.GetPositionOnTrack(transform.position,i);
			
			distance[i] = tracks.DistanceToFinish(i,sp_pos.globalPosition);
			
			
			progress[i] = tracks.GetProgress(i,sp_pos.globalPosition);
			
		}




		// The position is stored after snapping, so the next comparison uses the spline point.
		processed = transform.position;
	}
}
