/*
 * Registers this component in the dependency registry under markerName while it exists, and shows
 * a finish icon in the scene view.
 */
using UnityEngine;
using dependency;

public class EndMarker : MonoBehaviour {
    public string markerName = string.Empty;

    void Awake()
    {
        this.RegisterDependency(markerName);
    }

    void OnDestroy()
    {
        this.UnregisterDependency(markerName);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawIcon(this.transform.position, "finish-icon", true);
    }
}
