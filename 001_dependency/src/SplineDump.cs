/*
 * Saves a spline's nodes as position and forward pairs in a SplineDump component on the same
 * object, detaching the nodes from the spline. It later rebuilds nodes from those pairs. Dump must
 * run before Restore, because Restore logs an error and stops when no saved keys exist.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplineDump : MonoBehaviour {
	[System.Serializable]
	public class KeyPoint {
		public Vector3 position;
		public Vector3 tangent;
	}
	public List<KeyPoint> keys = new List<KeyPoint>();

	public static void Dump(Spline toDump){
		var dumpHolder = toDump.GetOrCreate<SplineDump>();
		// Saved keys on a spline with no nodes mean a dump already happened; going on would clear
		// those keys and lose them.
		if (dumpHolder.keys.Count != 0 && toDump.SplineNodes.Length == 0) {
			return;
		}

		var needToRemove = new GameObject("__ToDelete");
		dumpHolder.keys.Clear();
		toDump.UpdateSpline();
		foreach (var node in toDump.SplineNodes) {
			// The tangent is stored as the node's forward direction, and Restore writes it back to
			// forward.
			dumpHolder.keys.Add(new KeyPoint(){position = node.Position, tangent = node.transform.forward});
			node.transform.parent = needToRemove.transform;
		}
		toDump.splineNodesArray.Clear();
		toDump.UpdateSpline();
	}

	public static void Restore(Spline toDump){
		var dumpHolder = toDump.gameObject.GetComponent<SplineDump>();
		if (dumpHolder == null || dumpHolder.keys.Count == 0) {
			Debug.LogError("Unbale restore spline " + toDump.name + " from dump.");
			return;
		}

		toDump.UpdateSpline();
		var nodes = toDump.SplineNodes;
		// Existing nodes are reused by index and missing ones are added, so three keys on a spline
		// with one node reuse node 0 and add two.
		for (int i = 0; i < dumpHolder.keys.Count; i++) {
			GameObject toAdd;
			if (nodes.Length > i) {
				toAdd = nodes[i].gameObject;
			}else{
				toAdd = toDump.AddSplineNode();
			}
			toAdd.transform.parent = toDump.transform;
			toAdd.name = "node_" + i;
			toAdd.transform.position = dumpHolder.keys[i].position;
			toAdd.transform.forward  = dumpHolder.keys[i].tangent;
		}

		// Surplus nodes are moved under a new object and removed from the spline, so five nodes
		// and three keys remove nodes 3 and 4.
		if (nodes.Length > dumpHolder.keys.Count) {
			var needToRemove = new GameObject("__ToDelete");
			for (int i = dumpHolder.keys.Count; i < nodes.Length; i++) {
				var node = nodes [i];
				node.transform.parent = needToRemove.transform;
				toDump.RemoveSplineNode (node);
			}
		}

		toDump.UpdateSpline();
	}

}
