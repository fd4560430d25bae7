/*
 * On Start, calls StartTraffic on each non-null generator in toStart, from the last entry to the
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

class TrafficStarter : MonoBehaviour
{
	public List<TrafficGenerator> toStart = new List<TrafficGenerator>();

	void Start()
	{
		for(int i = toStart.Count - 1; i >= 0; --i)
		{
			if(toStart[i])
			{
				toStart[i].StartTraffic();
			}
		}
	}
}
