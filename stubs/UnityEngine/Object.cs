// Stand-in for the Unity engine's UnityEngine.Object: a destroyed object equals null.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        readonly int instanceId = ++nextId;
        internal bool destroyed;
        string objName;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public int GetInstanceID()
        {
            return instanceId;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override bool Equals(object other)
        {
            var o = other as Object;
            if (ReferenceEquals(o, null) && other != null)
                return false;
            return this == o;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
                return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            if (IsNull(obj))
                return;
            if (t > 0f)
                EngineLoop.After(t, () => DestroyImmediate(obj));
            else if (EngineLoop.InFrame)
                EngineLoop.AtEndOfFrame(() => DestroyImmediate(obj));
            else
                DestroyImmediate(obj);
        }

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
        {
            if (IsNull(obj))
                return;
            // A Transform reaches the last branch and is only marked destroyed, while its
            // GameObject remains; Unity refuses to destroy a Transform and logs an error.
            var go = obj as GameObject;
            if (go != null)
                go.DestroyAll();
            else if (obj is Component c && !(obj is Transform))
                c.gameObject.RemoveComponent(c);
            else
                obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // Called on a child, this keeps that child's whole root hierarchy, while Unity applies
            // it only to root objects and warns otherwise.
            if (go != null)
                go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static Object Instantiate(Object original)
        {
            return Instantiate(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var copy = Instantiate(original, null);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null)
            {
                t.position = position;
                t.rotation = rotation;
            }
            return copy;
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            if (IsNull(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            // The MemberwiseClone copy is shallow and keeps the original's instance ID and name,
            // so the two share list and array fields; Unity gives the copy its own serialized
            // data, a new ID and a "(Clone)" name.
            if (go == null)
                return (Object)original.MemberwiseClone();
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var clone = go.CloneTree(map);
            clone.name = go.name + "(Clone)";
            if (parent != null)
                clone.transform.SetParent(parent, false);
            clone.ActivateTree();
            return original is GameObject ? clone : (Object)map[original];
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var result = new List<Object>();
            foreach (var go in GameObject.live.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    result.Add(go);
                foreach (var c in go.components)
                    if (type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled))
                        result.Add(c);
            }
            return result.ToArray();
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = 52,
        HideAndDontSave = 61
    }
}
