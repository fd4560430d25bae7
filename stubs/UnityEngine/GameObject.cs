// Stand-in for the Unity engine's GameObject: components, activation and the lifecycle messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool isLive;
        internal bool keepOnLoad;
        bool active = true;

        /// <summary>
        /// Any string is taken as a tag here; Unity rejects tags not defined in the project.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components)
                AddComponent(t);
        }

        internal GameObject(string name, bool makeLive)
        {
            this.name = name;
            var t = new Transform();
            t.go = this;
            components.Add(t);
            if (makeLive)
            {
                isLive = true;
                live.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public bool activeSelf => active;

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (!t.go.active)
                        return false;
                return true;
            }
        }

        /// <summary>
        /// Always the active scene, not the scene the object was made in as in Unity.
        /// </summary>
        public UnityEngine.SceneManagement.Scene scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene();

        public bool CompareTag(string value)
        {
            return tag == value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var c = Attach(type);
            if (isLive && activeInHierarchy)
                c.Activate();
            return c;
        }

        internal Component Attach(Type type)
        {
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
            c.go = this;
            components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            var before = Subtree().Where(g => g.activeInHierarchy).ToList();
            active = value;
            if (!isLive)
                return;
            if (value)
                ActivateTree();
            else
                foreach (var g in before)
                    foreach (var c in g.components.ToArray())
                        c.Deactivate();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.children.ToArray())
                foreach (var g in child.go.Subtree())
                    yield return g;
        }

        internal void ActivateTree()
        {
            foreach (var g in Subtree().ToList())
            {
                if (!g.isLive)
                {
                    g.isLive = true;
                    live.Add(g);
                }
                if (g.activeInHierarchy)
                    foreach (var c in g.components.ToArray())
                        c.Activate();
            }
        }

        internal void RemoveComponent(Component c)
        {
            c.Deactivate();
            if (c.awakened)
                c.Call("OnDestroy");
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyAll()
        {
            if (destroyed)
                return;
            var all = Subtree().ToList();
            foreach (var g in all)
                foreach (var c in g.components.ToArray())
                    c.Deactivate();
            foreach (var g in all)
            {
                foreach (var c in g.components.ToArray())
                {
                    if (c.awakened)
                        c.Call("OnDestroy");
                    c.destroyed = true;
                }
                g.destroyed = true;
                live.Remove(g);
            }
            if (transform.parent != null)
                transform.parent.children.Remove(transform);
        }

        internal GameObject CloneTree(Dictionary<object, object> map)
        {
            var copy = new GameObject(name, false) { tag = tag, layer = layer, active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.CopyLocal(transform);
            foreach (var c in components.Skip(1))
                map[c] = copy.Attach(c.GetType());
            foreach (var child in transform.children)
                child.go.CloneTree(map).transform.SetParent(copy.transform, false);
            for (int i = 1; i < components.Count; i++)
                Serialization.CopyFields(components[i], copy.components[i], map);
            return copy;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public Component GetComponent(string type)
        {
            return components.FirstOrDefault(c => c.GetType().Name == type);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(type.IsInstanceOfType).ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public Component GetComponentInChildren(Type type, bool includeInactive = false)
        {
            return GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy)
                .SelectMany(g => g.components.Where(type.IsInstanceOfType)).ToArray();
        }

        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result)
        {
            result.Clear();
            result.AddRange(GetComponentsInChildren<T>(includeInactive));
        }

        /// <summary>
        /// Inactive parents are searched too; Unity's GetComponentInParent without includeInactive
        /// skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                foreach (var c in t.go.components)
                    if (c is T found)
                        return found;
            return default(T);
        }

        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.go.activeInHierarchy)
                    result.AddRange(t.go.components.OfType<T>());
            return result.ToArray();
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(new[] { this }, methodName, value, options);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Send(Subtree().Where(g => g.activeInHierarchy).ToArray(), methodName, parameter, options);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            var targets = new List<GameObject>();
            for (var t = transform; t != null; t = t.parent)
                targets.Add(t.go);
            Send(targets.ToArray(), methodName, value, options);
        }

        static void Send(GameObject[] targets, string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var g in targets)
                foreach (var c in g.components.OfType<MonoBehaviour>().ToArray())
                    received |= c.Call(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            foreach (var g in live.ToArray())
            {
                if (g.destroyed || !g.activeInHierarchy)
                    continue;
                if (name.Contains("/"))
                {
                    var path = name.TrimStart('/');
                    var first = path.Split('/')[0];
                    if (g.transform.parent == null && g.name == first)
                    {
                        var t = g.transform.Find(path.Substring(first.Length).TrimStart('/'));
                        if (t != null && t.go.activeInHierarchy)
                            return t.go;
                    }
                }
                else if (g.name == name)
                    return g;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindWithTag(tag);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            // A tag never defined just finds nothing here, where Unity throws.
            return live.Where(g => !g.destroyed && g.activeInHierarchy && g.tag == tag).ToArray();
        }
    }

    public enum SendMessageOptions
    {
        RequireReceiver,
        DontRequireReceiver
    }
}
