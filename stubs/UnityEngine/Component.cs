// Stand-in for the Unity engine's Component, Behaviour and the lifecycle calls by name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;
        internal bool awakened;
        internal bool enabledCalled;

        public GameObject gameObject => go;

        public Transform transform => go?.transform;

        public override string name
        {
            get { return go?.name; }
            set { go.name = value; }
        }

        public string tag
        {
            get { return go.tag; }
            set { go.tag = value; }
        }

        /// <summary>
        /// Plain string comparison, so a tag never defined gives false here, where Unity reports an
        /// error.
        /// </summary>
        public bool CompareTag(string value) => go.CompareTag(value);

        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => go.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => go.GetComponentsInChildren(type, includeInactive);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) => go.GetComponentsInChildren(includeInactive, result);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessage(methodName, value, options);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.BroadcastMessage(methodName, parameter, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => go.BroadcastMessage(methodName, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => go.SendMessageUpwards(methodName, value, options);

        internal virtual bool isEnabled => true;

        internal void Activate()
        {
            if (!awakened)
            {
                awakened = true;
                if (this is MonoBehaviour mb)
                    EngineLoop.behaviours.Add(mb);
                Call("Awake");
            }
            if (isEnabled && !enabledCalled && !destroyed && go.activeInHierarchy)
            {
                enabledCalled = true;
                Call("OnEnable");
            }
        }

        internal void Deactivate()
        {
            if (enabledCalled)
            {
                enabledCalled = false;
                Call("OnDisable");
            }
            if (!go.activeInHierarchy || destroyed)
                EngineLoop.StopAll(this as MonoBehaviour);
        }

        static readonly Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

        internal static MethodInfo[] Methods(Type type, string name)
        {
            MethodInfo[] found;
            if (!methods.TryGetValue((type, name), out found))
            {
                var list = new List<MethodInfo>();
                for (var t = type; t != null && t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                found = list.ToArray();
                methods[(type, name)] = found;
            }
            return found;
        }

        internal bool Call(string name, object arg = null)
        {
            var ms = Methods(GetType(), name);
            if (ms.Length == 0)
                return false;
            var m = ms.FirstOrDefault(x => x.GetParameters().Length == (arg == null ? 0 : 1)) ?? ms[0];
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var result = m.Invoke(this, args);
                if (result is System.Collections.IEnumerator routine && this is MonoBehaviour mb)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }

    public class Behaviour : Component
    {
        bool enabledSelf = true;

        public bool enabled
        {
            get { return enabledSelf; }
            set
            {
                if (enabledSelf == value)
                    return;
                enabledSelf = value;
                if (go == null || !go.isLive || !awakened)
                    return;
                if (value)
                    Activate();
                else if (enabledCalled)
                {
                    enabledCalled = false;
                    Call("OnDisable");
                }
            }
        }

        internal override bool isEnabled => enabledSelf;

        public bool isActiveAndEnabled => enabledSelf && go != null && go.activeInHierarchy;
    }
}
