// Stand-in for the Unity engine's plain components: colliders and the animator hold their settings
// (the animator its parameters and state; it plays nothing).
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Physics.RaycastOne(this, ray, out hitInfo, maxDistance);
        /// <summary>
        /// A zero-size box at the object's position, not Unity's world box around the collider's
        /// shape.
        /// </summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Rotation is left out: the box is the scaled size around the center, while Unity's box
        /// grows to enclose a rotated collider.
        /// </summary>
        public override Bounds bounds => new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale));
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
        internal readonly System.Collections.Generic.List<string> triggers = new System.Collections.Generic.List<string>();

        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);

        public bool logWarnings = true;
        public string state;
        public float stateTime;
        readonly System.Collections.Generic.Dictionary<string, bool> bools = new System.Collections.Generic.Dictionary<string, bool>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public readonly System.Collections.Generic.Dictionary<string, int> integers = new System.Collections.Generic.Dictionary<string, int>();
        public void SetInteger(string name, int value) => integers[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out var value) && value;
        /// <summary>
        /// Switches state at once and drops transitionDuration; Unity blends over that time.
        /// </summary>
        public void CrossFade(string stateName, float transitionDuration) { state = stateName; stateTime = 0f; }
        public void Update(float deltaTime) => stateTime += deltaTime * speed;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawIcon(Vector3 center, string name, bool allowScaling = true)
        {
        }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawWireCube(Vector3 center, Vector3 size)
        {
        }

        public static void DrawRay(Vector3 from, Vector3 direction)
        {
        }
    }
}
