/*
 * Detaches its object from any parent at start, making it a root object.
 */
using UnityEngine;

public class BeFree : MonoBehaviour {
    void Start () {
        transform.parent = null;
    }
}
