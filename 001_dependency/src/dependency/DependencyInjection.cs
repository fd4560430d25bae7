using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace dependency
{
    /// <summary>
    /// Simple dependency injection
    /// </summary>
    public class DependencyInjection
    {
        /// <summary>
        /// get this type attribute
        /// </summary>
        // ReSharper disable once InconsistentNaming
        protected Type dependencyAttr;
        /// <summary>
        /// Keys are type plus name; the empty string is the default name used by every Register
        /// overload and by DependencyAttribute.Name.
        /// </summary>
        private readonly Dictionary<Tuple<Type,string>, DependencyResolverProxy> providers = new Dictionary<Tuple<Type, string>, DependencyResolverProxy>();
        /// <summary>
        /// Reverse map used only by UnregisterInstance; an instance registered twice keeps only its
        /// last key here.
        /// </summary>
        private readonly Dictionary<object, Tuple<Type,string>> inst2name = new Dictionary<object, Tuple<Type,string>>();

        private DependencyUnloader unloader;

        public DependencyInjection()
        {
            dependencyAttr = typeof(DependencyAttribute);
        }

        /// <summary>
        /// Shared by every container. Holds the types on the current fill path and is emptied after
        /// each top-level Resolve, also when it throws.
        /// </summary>
        private static HashSet<Type> _historyScratch = new HashSet<Type>();
        /// <summary>
        /// Reused as the lookup key in Resolve so a lookup builds no new key; its fields are
        /// overwritten on every call.
        /// </summary>
        private static Tuple<Type,string> _tupleScratch = new Tuple<Type, string>();

        /// <summary>
        /// register a prov provider for any type T who has mark by DependencyAttribute
        /// </summary>
        /// <param name="proxy"></param>
        /// <param name="name"></param>
        /// <typeparam name="T">true in only T the same type as defined by property</typeparam>
        public void Register<T>(DependencyResolverProxy proxy, string name = "")
        {
            initUnloader();
            // Dictionary.Add throws if this type and name are already registered, so Unregister
            // first to replace a provider.
            providers.Add(Tuple.Create<Type, string>(typeof(T), name), proxy);
        }

        public void Register(Type t, DependencyResolverProxy proxy, string name = "")
        {
            initUnloader();
            providers.Add(Tuple.Create<Type, string>(t, name), proxy);
        }

        

        /// <summary>
        /// Register instance of type as default for all typed T or specified custom name
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        public void Register<T>(T instance, string name = "")
        {
            initUnloader();
            var key = Tuple.Create<Type, string>(typeof(T), name);
            // Recorded so UnregisterInstance can find the key from the instance alone.
            inst2name[instance] = key;
            providers.Add(key, new InstancyProxy<T>(instance));
        }

        public void Register(object instance, Type t, string name = "")
        {
            initUnloader();
            var key = Tuple.Create<Type, string>(t, name);
            inst2name[instance] = key;
            providers.Add(key, new InstancyProxy<object>(instance));
        }

        /// <summary>
        /// Unregister provider for type T and optional instance name
        /// </summary>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        public void Unregister<T>(string name = "")
        {
            providers.Remove(Tuple.Create<Type, string>(typeof(T), name));
        }

        public void UnregisterInstance(object instance)
        {
            // Throws KeyNotFoundException for an instance never registered through an instance
            // overload.
            var key = inst2name[instance];
            Unregister(key._1, key._2);
            inst2name.Remove(instance);
        }

        public void Unregister(Type t, string name = "")
        {
            providers.Remove(Tuple.Create<Type, string>(t, name));
        }

        public void Register(Type t, DependencyResolverProxyDelegate delegateVar, string name = "")
        {
            Register(t, new DelegateProxy(delegateVar), name);
        }

        /// <summary>
        /// Resolve dependencies of instance dependent
        /// </summary>
        /// <param name="dependent"></param>
        public void Resolve(object dependent)
        {
            try {
                ResolveFields(dependent, dependent.GetType(), _historyScratch);
            } finally {
                _historyScratch.Clear();
            }
        }
        
        /// <summary>
        /// Resolve the T typed instance with custom name
        /// </summary>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Resolve<T>(string name = "", bool allowNull = false)
        {
            try {
                return (T)Resolve(typeof(T), name, typeof(T), _historyScratch, allowNull);
            } finally {
                _historyScratch.Clear();
            }
        }
        
        /// <summary>
        /// Resolve fields of passed instance
        /// </summary>
        /// <param name="dependent"></param>
        /// <param name="rootType"></param>
        /// <param name="history"></param>
        /// <exception cref="Exception"></exception>
        protected void ResolveFields(object dependent, Type rootType, HashSet<Type> history)
        {
            // History holds only the types being filled on the current path, so one type met in
            // two separate branches is allowed; only a type that reaches itself again is a cycle.
            var currentType = dependent.GetType();

            // Dependency cycle detected, abort now, or we'd have an infinite loop
            if (history.Contains(currentType)) {
                throw new Exception("Cyclic dependency detected " + currentType + " while resolving root type " + rootType);
            }

            // Remember history, to detect cycles
            history.Add(currentType);
            
            // iterate overall fields marked as having a dependency attribute
            foreach (FieldInfo field in GetFields(currentType)) {
                string name;
                bool allowNull;
                // Fields that already hold a value are skipped unless ReplaceNonNull is set.
                if (processItem(dependent, field,out name, out allowNull))
                {
                    // For each field, recursively resolve
                    // That may contain other dependencies that also need to be resolved
                    field.SetValue(dependent, Resolve(field.FieldType, name, rootType, history, allowNull));
                }
            }

            // Done processing this type, remove history
            history.Remove(currentType);
        }

        protected virtual bool processItem(object dependent, FieldInfo field, out string name, out bool allowNull)
        {
            allowNull = false;
            // Only reached for fields GetFields returned, so attr has at least one entry; derived
            // attributes such as PreloadAttribute match too.
            var attr = (DependencyAttribute[])field.GetCustomAttributes(typeof(DependencyAttribute), true);
            if (attr[0].ReplaceNonNull || field.GetValue(dependent) == null)
            {
                // Same as allowNull = NotRequired: a missing provider then yields null instead of
                // throwing.
                if (attr[0].NotRequired)
                    allowNull = attr[0].NotRequired;
                name = attr[0].Name;
                return true;
            }

            name = string.Empty;
            return false;
        }

        /// <summary>
        /// Resolve the passed type field type 
        /// </summary>
        /// <param name="fieldType"></param>
        /// <param name="rootType"></param>
        /// <param name="history"></param>
        /// <returns></returns>
        protected object Resolve(Type fieldType, string name, Type rootType, HashSet<Type> history, bool allowNull = false)
        {
            // The lookup finishes before any recursion below, so nested calls overwriting these
            // fields do not disturb it.
            _tupleScratch._1 = fieldType;
            _tupleScratch._2 = name;
            DependencyResolverProxy proxy;
            if (!providers.TryGetValue(_tupleScratch, out proxy))
            {
                // No provider for this type and name: throw unless null is allowed.
                if (!allowNull)
                    throw new Exception("Unable resolve " + fieldType + " " + name + " while resolving root type " + rootType);
                return null;
            }

            bool resolveFields;
            var instance = proxy.Resolve(out resolveFields);

            // Only providers that build a new object ask for this, so shared instances are never
            // refilled. The nested fill shares history, so A building B building A is reported as
            // a cycle.
            if (resolveFields)
            {
                ResolveFields(instance, rootType, history);
            }

            return instance;
        }

        /// <summary>
        /// get all fields that has attribute type of dependencyAttr
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        protected IEnumerable<FieldInfo> GetFields(Type type)
        {
            var result = new List<FieldInfo>();

            // The base type of object is null, which ends the recursion.
            if (type == null)
                return result;

            // DeclaredOnly plus the recursion on BaseType also picks up private fields of base
            // classes, which one GetFields call on the derived type would not return. Fields of
            // the most derived type come first.
            var flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var currentFieldInfo in type.GetFields(flags)) {
                if (HasDependencyAttribute(currentFieldInfo))
                    result.Add(currentFieldInfo);
            }

            result.AddRange(GetFields(type.BaseType));

            return result;
        }

        protected bool HasDependencyAttribute(MemberInfo member)
        {
            // Attributes derived from dependencyAttr also count.
            return member.GetCustomAttributes(dependencyAttr, true).Length > 0;
        }

        private void initUnloader()
        {
            // A destroyed component compares equal to null in Unity, so after the holder object is
            // destroyed the next registration creates a new one.
            if (unloader == null)
            {
                // The object lives in the active scene. When it is destroyed, for example as its
                // scene unloads, its OnDestroy clears this container.
                var go = new GameObject("DependencyUnloader");
                unloader = go.AddComponent<DependencyUnloader>();
                unloader.toUnload = this;
            }
        }

        public void Clear()
        {
            Debug.Log("Clearing dependencies");
            providers.Clear();
            inst2name.Clear();
            // The key is static and shared, so it is reset here to drop the last looked-up type
            // and name.
            _tupleScratch._1 = null;
            _tupleScratch._2 = null;
        }
    }
}
