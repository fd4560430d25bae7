// Stand-in for the Unity engine's physics queries and contact records: a ray hits only box colliders
// that a test places; a collision is whatever a test sends.
namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Vector2 textureCoord;
        public Vector2 textureCoord2;
        public Transform transform => collider ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Collider collider;
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts = new ContactPoint[0];
        public GameObject gameObject => collider ? collider.gameObject : null;
        public Transform transform => collider ? collider.transform : null;
    }

    public static class Physics
    {
        /// <summary>
        /// The default mask of -1 includes layer 2, Ignore Raycast, while Unity's default,
        /// Physics.DefaultRaycastLayers, leaves that layer out.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default(RaycastHit);
            var ray = new Ray(origin, direction);
            bool found = false;
            foreach (var box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                    continue;
                float d;
                Vector3 n;
                if (HitBox(ray, box, out d, out n) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d), normal = n };
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
        }

        internal static bool RaycastOne(Collider collider, Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default(RaycastHit);
            float d;
            Vector3 n;
            var box = collider as BoxCollider;
            if (!box || !box.enabled || !HitBox(ray, box, out d, out n) || d > maxDistance)
                return false;
            hitInfo = new RaycastHit { collider = box, distance = d, point = ray.GetPoint(d), normal = n };
            return true;
        }

        static bool HitBox(Ray ray, BoxCollider box, out float distance, out Vector3 normal)
        {
            var t = box.transform;
            var o = t.InverseTransformPoint(ray.origin) - box.center;
            var d = t.InverseTransformVector(ray.direction);
            var half = box.size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < -half[i] || o[i] > half[i])
                    {
                        distance = 0f;
                        normal = Vector3.zero;
                        return false;
                    }
                    continue;
                }
                float a = (-half[i] - o[i]) / d[i], b = (half[i] - o[i]) / d[i];
                if (a > b)
                {
                    var tmp = a;
                    a = b;
                    b = tmp;
                }
                if (a > near)
                {
                    near = a;
                    axis = i;
                }
                far = Mathf.Min(far, b);
            }
            var local = Vector3.zero;
            local[axis] = d[axis] > 0 ? -1f : 1f;
            normal = t.TransformDirection(local).normalized;
            distance = near;
            return near <= far && near >= 0f;
        }
    }
}
