/*
 * Draws editor gizmos for a root and two points, p1 red and p2 yellow, and writes two numbers
 * about the angle they form into the GUI texts.
 */
using UnityEngine;

public class PseudoScalarTest : MonoBehaviour {

	public Transform root;
	public Transform p1;
	public Transform p2;

	public GUIText text;
	public GUIText scalar;

	void OnDrawGizmos(){
		if (!root || !p1 || !p2) {
			return;
		}

		Vector3 dist = root.position - p1.position;
		// Sphere radius is one twentieth of the longer arm, so arms of 10 and 40 units give radius
		// 2.
		float X = Mathf.Max ((dist).magnitude, (root.position - p2.position).magnitude) / 20;
		Gizmos.color = Color.green;
		Gizmos.DrawSphere (root.position, X);
		Gizmos.DrawLine (root.position, p1.position);
		Gizmos.DrawLine (root.position, p2.position);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere (p1.position, X);
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere (p2.position, X);

		if (text) {
			text.text = ObjectExtensions.PseudoScalarXZNorm(p1.position - root.position, p2.position - root.position).ToString ();
		}
		if (scalar) {
			// The first vector runs from p1 into root and the second from root out to p2, so the
			// dot is 1 when p1, root and p2 line up in that order.
			scalar.text = Vector3.Dot ((root.position - p1.position).normalized, (p2.position - root.position).normalized).ToString ();
		}
	}



}
