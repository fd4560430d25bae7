/*
 * Registers this component with DependencyInjectionExt under markerName for its lifetime. In the
 * editor it draws a start icon, plus an arrow for each listed marker transform with green dots
 * that show the marker's list position.
 */
using UnityEngine;
using System.Collections.Generic;
using dependency;

public class StartMarker : MonoBehaviour 
{
    public bool fromStart = false;
	public string markerName = string.Empty;
	public List<Transform> markers = new List<Transform>();
	
	void Awake()
	{
		DependencyInjectionExt.RegisterDependency<StartMarker>(this,markerName);
	}

	void OnDestroy()
	{
		DependencyInjectionExt.UnregisterDependency<StartMarker>(this,markerName);
	}
	

	void OnDrawGizmos()
	{
        Gizmos.DrawIcon(transform.position, "start-icon", true);
		for(int k=0;k<markers.Count;k++)
		{
			var n = markers[k];
	
			// The Unity null check skips list slots that are unassigned or whose object was
			// destroyed.
			if(n)
			{
				var a = n.position;
				var b = n.position+n.forward*2;
				var c = n.position+n.forward - n.right;
				var d = n.position+n.forward + n.right;
				
				Gizmos.color = Color.white;
				Gizmos.DrawLine(a,b);
				Gizmos.DrawLine(b,c);
				Gizmos.DrawLine(b,d);
					
				Gizmos.color = Color.green;
				
				// Draws k+1 spheres, so marker index 0 shows one dot and index 2 shows three, at
				// offsets -0.2, 0 and +0.2 times right.
				for(int i=-1;i<k;i++)
				{
					Gizmos.DrawSphere(a + n.right/5*i,0.08f);
				}
					
			}
		}
	}
	
}
