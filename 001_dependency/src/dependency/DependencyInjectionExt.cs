using System;
using System.Collections.Generic;

namespace dependency
{
    /// <summary>
    /// exension methods allow setup and resolve manageble with custom name and custom DI container, default container is static predefined
    /// </summary>
    public static class DependencyInjectionExt
    {
        /// <summary>
        /// Setup and UnSetup keep both maps in step.
        /// </summary>
        private static Dictionary<string, DependencyInjection> name2dependencies = new Dictionary<string, DependencyInjection>();
        private static Dictionary<DependencyInjection, string> dependencies2name = new Dictionary<DependencyInjection, string>();
        /// <summary>
        /// Every extension method here registers and resolves against this container; containers
        /// passed to Setup are reached only through Dependencies(name).
        /// </summary>
        private static DependencyInjection defaultInjections = new DependencyInjection();
        
        /// <summary>
        /// get an instance of default DI container, which resolve passed custom configured global dependency or configured by .Setup(name)
        /// </summary>
        /// <returns></returns>
        public static DependencyInjection GetDefault() => defaultInjections;

        
        /// <summary>
        /// register setuped DI as Global container witted scene name as key
        /// </summary>
        /// <param name="di"></param>
        /// <param name="name"></param>
        public static void Setup(this DependencyInjection di, string name)
        {
            // Dictionary.Add throws on a repeated name or on a container already set up.
            name2dependencies.Add(name, di);
            dependencies2name.Add(di, name);
        }

        public static void UnSetup(this DependencyInjection di, string name = "")
        {
            // With no name given, the name recorded by Setup is used; a container never set up
            // removes nothing.
            if (!string.IsNullOrEmpty(name) || dependencies2name.TryGetValue(di, out name))
            {
                name2dependencies.Remove(name);
            }
            dependencies2name.Remove(di);
            if (defaultInjections == di)
                defaultInjections = null;
        }

        /// <summary>
        /// Return global DI container by registered name
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static DependencyInjection Dependencies(string name) => name2dependencies[name];

        /// <summary>
        /// Inject dependencies into passed obj dependent by DependencyInjection from param
        /// </summary>
        /// <param name="dependent"></param>
        /// <param name="di"></param>
        public static void ResolveDependencies(this object dependent, DependencyInjection di) => di.Resolve(dependent);

        /// <summary>
        /// Inject dependencies into passed obj dependent by Default DependencyInjection
        /// </summary>
        /// <param name="dependent"></param>
        public static void ResolveDependencies(this object dependent)
        {
            if (defaultInjections != null)
                defaultInjections.Resolve(dependent);
        }

        /// <summary>
        /// Inject typed instance
        /// </summary>
        /// <param name="dependent"></param>
        /// <param name="def"></param>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T ResolveTypeDef<T>(this object dependent, T def, string name = "",bool allowNull = true) where T : class
        {
            if (defaultInjections != null)
            {
                // With allowNull false a missing provider throws rather than returning def.
                var type = defaultInjections.Resolve<T>(name, allowNull);
                // A provider that returns null also falls back to def.
                return type == null ? def : type;
            }
            return def;
        }
        
        /// <summary>
        /// Inject typed instance
        /// </summary>
        /// <param name="dependent"></param>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public static T ResolveType<T>(this object dependent, string name = "", bool allowNull = false) where T : class
        {
            // Unlike ResolveTypeDef, a missing provider throws by default.
            return dependent.ResolveTypeDef<T>(null, name,allowNull);
        }

        /// <summary>
        /// Inject typed instance into instance
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="toResolve"></param>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        public static void ResolveObject<T>(this object obj, out T toResolve, string name = "", bool allowNull = false) where T : class
        {
            toResolve = obj.ResolveTypeDef<T>(null, name, allowNull);
        }

        /// <summary>
        /// Register instance as default with T type as key
        /// Can avoid type detection by generic type condition
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        /// <typeparam name="T"></typeparam>
        public static void RegisterDependency<T>(this T instance, string name = "")
        {
            // T is inferred from the static type at the call site: a Foo held in an IFoo variable
            // registers under IFoo.
            defaultInjections.Register(instance, name);
        }

        public static void UnregisterDependency<T>(this T instance, string name = "")
        {
            // Removes by T and name only; the instance value is not used.
            defaultInjections.Unregister<T>(name);
        }

        public static void RegisterDependency(this object instance, Type t, string name = "")
        {
            defaultInjections.Register(instance, t, name);
        }

        /// <summary>
        /// If name null, instance passed as registered, if not -- instance will be nulled and field will be removed by name
        /// </summary>
        /// <param name="instance"></param>
        /// <param name="name"></param>
        /// <param name="t"></param>
        public static void UnregisterDependency(this object instance, Type t, string name = "")
        {
            // The default name is empty, not null, so only an explicit null takes the instance
            // path, which needs the instance registered through an instance overload.
            if (name != null)
            {
                defaultInjections.Unregister(t, name);
            }
            else
            {
                defaultInjections.UnregisterInstance(instance);
            }
        } 
    }
}
