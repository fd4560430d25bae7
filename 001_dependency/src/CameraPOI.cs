/*
 * An empty component; QteAction reads the transform of one as its camera point.
 */
using UnityEngine;

public class CameraPOI : MonoBehaviour {
	
}
