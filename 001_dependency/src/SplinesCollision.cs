/*
 * Registers, on Awake, a road-collision service that finds ground height and hits by raycasting
 * against a chosen set of physics layers. The component only holds inspector settings, and
 * PhysicsCollision does the work. PhysicsCollision remembers the last collider hit and tries it
 * first on the next query before running a full physics raycast. Instance returns a copy with the
 * same settings and an empty cache, so each user can keep its own cache.
 */
using System.Collections.Generic;
using PelvaLix;
using dependency;
using UnityEngine;

public class SplinesCollision : MonoBehaviour {
    public bool fixedLevel;
    public float zeroLevel;

    public List<int> realCollisionLayers = new List<int> {9, 10};

    [Range(0f, 1f)]
    public float possibleWheelDeformationFront = 0.9f;

    [Range(0f, 1f)]
    public float possibleWheelDeformationRear = 0.9f;

    void Awake() {
        // Nothing is registered when the component is disabled or the layer list is empty, and the
        // registration uses an empty name.
        if (enabled && realCollisionLayers.Count > 0)
            DependencyInjectionExt.RegisterDependency<IRoadCollision>(new PhysicsCollision(realCollisionLayers, fixedLevel, zeroLevel, possibleWheelDeformationFront, possibleWheelDeformationRear), string.Empty);
    }

    public class PhysicsCollision : IRoadCollision {
        int layer;
        bool fixedLevel;
        float zeroLevel;
        Collider cached;
        float possibleWheelsDeformationFront;
        float possibleWheelsDeformationRear;

        public PhysicsCollision(List<int> layers, bool fixedLevel, float zeroLevel, float possibleWheelsDeformationFront,
            float possibleWheelsDeformationRear) {
            this.fixedLevel = fixedLevel;
            this.zeroLevel = zeroLevel;
            layer = 0;
            this.possibleWheelsDeformationFront = possibleWheelsDeformationFront;
            this.possibleWheelsDeformationRear = possibleWheelsDeformationRear;
            // Layer numbers become a bit mask, each masked to the range 0–31, so the defaults 9
            // and 10 give 512 + 1024 = 1536.
            foreach (var l in layers)
                layer |= 1 << (l & 31);
        }

        PhysicsCollision(int layer, bool fixedLevel, float zeroLevel, float possibleWheelsDeformationFront,
            float possibleWheelsDeformationRear) {
            this.fixedLevel = fixedLevel;
            this.zeroLevel = zeroLevel;
            this.layer = layer;
            this.possibleWheelsDeformationFront = possibleWheelsDeformationFront;
            this.possibleWheelsDeformationRear = possibleWheelsDeformationRear;
        }

        public IRoadCollision Instance() {
            return new PhysicsCollision(layer, fixedLevel, zeroLevel, possibleWheelsDeformationFront,
                possibleWheelsDeformationRear);
        }

        /// <summary>
        /// Casts down from offset above the point over 100 units and returns the hit height and
        /// normal, or 0 and up when nothing is hit. The cached collider is tried here even when
        /// collisionCacheState is false.
        /// </summary>
        public float GetHeight(Vector3 positionm, out Vector3 normal, float offset) {
            RaycastHit hit;
            if (cached && cached.Raycast(new Ray(positionm + Vector3.up * offset, -Vector3.up), out hit, 100)) {
                cached = hit.collider;
                normal = hit.normal;
                return hit.point.y;
            }
            cached = null;
            if (Physics.Raycast(positionm + Vector3.up * offset, -Vector3.up, out hit, 100, layer)) {
                cached = hit.collider;
                normal = hit.normal;
                return hit.point.y;
            }
            normal = Vector3.up;
            return 0f;
        }

        bool collisionCacheState = true;
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) {
            // With the cache enabled, the cached collider is tested alone first. Any miss clears
            // the cache and falls back to the layer raycast, which refills the cache on a hit.
            if (collisionCacheState && cached != null && cached.Raycast(ray, out hitInfo, distance))
                return true;
            cached = null;
            if (Physics.Raycast(ray, out hitInfo, distance, layer)) {
                cached = hitInfo.collider;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns whether a fixed ground level is in use, and gives that level through the out
        /// parameter.
        /// </summary>
        public bool FixedHeight(out float zeroLevel) {
            zeroLevel = this.zeroLevel;
            return fixedLevel;
        }

        public float PossibleWheelDeformation(WheelIndex wheel) {
            // Wheels ordered after FR in WheelIndex use the rear value; FR and any wheels ordered
            // before it use the front value.
            return wheel > WheelIndex.FR ? possibleWheelsDeformationRear : possibleWheelsDeformationFront;
        }

        public void SetCollisionCacheState(bool state) {
            collisionCacheState = state;
        }
    }
}
