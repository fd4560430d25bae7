using System;
using UnityEngine;

namespace dependency
{
    /// <summary>
    /// Returns the dependency and sets resolveNeeded when the container should fill the returned
    /// object's marked fields.
    /// </summary>
    public delegate object DependencyResolverProxyDelegate(out bool resolveNeeded);

    /// <summary>
    /// provide interface for resolving dependency instance for don't provide basic C# contructors
    /// </summary>
    public interface DependencyResolverProxy
    {
        /// <summary>
        /// Resolve dependency instance, resolveNeeded return flag does builder need resolve dependecy of returned instance or not
        /// </summary>
        /// <param name="resolveNeeded"></param>
        /// <returns></returns>
        object Resolve(out bool resolveNeeded);
    }

    /// <summary>
    /// Always return strong instance grom generic T type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class InstancyProxy<T> : DependencyResolverProxy
    {
        private readonly T instance;

        public InstancyProxy(T instance)
        {
            this.instance = instance;
        }

        public object Resolve(out bool resolveNeeded)
        {
            // A shared instance: the same object on every call, and the container never refills
            // its fields.
            resolveNeeded = false;
            return instance;
        }
    }

    /// <summary>
    /// always return empty instance of generic argument Type
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TypeProxy<T> : DependencyResolverProxy where T : new()
    {
        public object Resolve(out bool resolveNeeded)
        {
            // A new object on each call, so its own marked fields must be filled.
            resolveNeeded = true;
            return new T();
        }
    }

    /// <summary>
    /// as analog of .TypeProxy, but allow pass setuped type in runtime
    /// </summary>
    public class TypeInstProxy : DependencyResolverProxy
    {
        private Type instType;

        public TypeInstProxy(Type instType)
        {
            this.instType = instType;
        }

        public object Resolve(out bool resolveNeeded)
        {
            resolveNeeded = true;
            // Needs a public parameterless constructor, otherwise Activator throws
            // MissingMethodException.
            return Activator.CreateInstance(instType);
        }
    }

    /// <summary>
    /// Resolve dependency delegate wrap 
    /// </summary>
    public class DelegateProxy : DependencyResolverProxy
    {
        public DependencyResolverProxyDelegate delegateVar;

        public DelegateProxy(DependencyResolverProxyDelegate delegateVar)
        {
            this.delegateVar = delegateVar;
        }

        public object Resolve(out bool resolveNeeded)
        {
            // The delegate alone decides whether the returned object is filled.
            return delegateVar(out resolveNeeded);
        }
    }
}
