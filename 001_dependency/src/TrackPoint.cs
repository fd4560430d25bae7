/*
 * Each point caches where an owner transform projects onto a CachedSpline: the spline parameter in
 * posP and the world point in pos. Points are created or refreshed only through the static Create
 * overloads, and CheckPoints confirms that a pair still refers to the expected splines.
 */
using UnityEngine;

// enable live editing
[ExecuteInEditMode]
public class TrackPoint:MonoBehaviour
{

	[SerializeField]internal CachedSpline spl;
	[SerializeField]internal float posP;
	[SerializeField]internal Vector3 pos;
	[SerializeField]internal Rearrange owner;
	[SerializeField]internal RouteChange route_owner;


	void Start()
	{
		
	}

	void OnDestroy()
	{
	}

	void OnDrawGizmosSelected()
	{

		if(!spl)return;
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position, 0.3f);
		// Yellow marks the object's own position and red marks its projection onto the spline, so
		// any offset between them is visible.
		var d = spl.GetPointOnSpline(transform.position);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(d, 0.3f);
           
	}


	public static void Create(ref TrackPoint tp,CachedSpline spl,Rearrange rrange)
	{
		// The shared overload runs first so that tp is non-null before the owner field is set.
		Create(ref tp,spl,rrange.transform);
		tp.owner = rrange;
	}
	public static void Create(ref TrackPoint tp,CachedSpline spl,RouteChange rchange)
	{
		Create(ref tp,spl,rchange.transform);
		tp.route_owner = rchange;
	}

	/// <summary>
	/// An existing tp is reused and only its cached values are updated, and its transform is not
	/// moved. A new one is placed at the projected point and parented under owner.
	/// </summary>
	public static void Create(ref TrackPoint tp,CachedSpline spl,Transform owner)
	{
        float d;
		Vector3 	pos,
                    tan;
		var gpos = spl.GetPositionOnSpline(owner.position,out d,out pos,out tan);
		
		if(tp == null)
		{
			var go = new GameObject("trackPoint_"+spl.gameObject.name);
			
			
			go.transform.position = pos;
			
			tp = go.AddComponent<TrackPoint>();
			go.transform.parent = owner;
		}
		
		
		
		tp.spl = spl;
		tp.posP = gpos.globalPosition;
		tp.pos = pos;
		
		
		
	}

	/// <summary>
	/// Returns true only if both points exist and each references exactly the given spline,
	/// compared by reference identity.
	/// </summary>
	public static bool CheckPoints(TrackPoint fromP,CachedSpline from,TrackPoint toP,CachedSpline to)
	{

		bool 	src 	= 	fromP != null,
				dest 	= 	toP != null,
				src_ok 	= 	src  && object.ReferenceEquals(fromP.spl, from),
				dest_ok = 	dest && object.ReferenceEquals(toP.spl, to);
		
		
		if(src && dest && src_ok && dest_ok)
			return true;

		return false;
	}

	

}
