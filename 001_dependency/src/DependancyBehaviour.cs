/*
 * Registers the component under its runtime type in the dependency container when it is
 * constructed, and unregisters it when it is destroyed.
 */
using UnityEngine;
using dependency;

public class DependancyBehaviour : MonoBehaviour {
    public DependancyBehaviour() {
        this.RegisterDependency(GetType());
    }

    void OnDestroy() {
        this.UnregisterDependency(GetType());
    }
}
