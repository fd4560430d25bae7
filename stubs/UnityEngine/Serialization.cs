// Stand-in for the Unity engine's serializer as Instantiate uses it: serialized fields are copied by value,
// references into the copied hierarchy are pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Serialization
    {
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || (t.IsValueType && t.Namespace == "UnityEngine"))
                return true;
            // Arrays and Lists of arrays or Lists pass here, unlike Unity, whose serializer skips
            // jagged arrays and nested Lists.
            if (t.IsArray)
                return Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return Serializable(t.GetGenericArguments()[0]);
            return !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Copy(f.GetValue(from), f.FieldType, map, 0));
        }

        // As the engine's serializer, a copy holds no null string, array, List or [Serializable] class
        // (nested to a depth of 10): they are empty.
        static object Copy(object value, Type type, Dictionary<object, object> map, int depth)
        {
            if (value == null)
            {
                if (type == typeof(string))
                    return "";
                if (depth > 10 || type.IsAbstract || typeof(Object).IsAssignableFrom(type) || !Serializable(type))
                    return null;
                if (type.IsArray)
                    return Array.CreateInstance(type.GetElementType(), 0);
                value = New(type);
                if (value is IList)
                    return value;
            }
            if (value is string || value.GetType().IsValueType)
                return value;
            if (value is Object o)
            {
                object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : value;
            }
            if (value is Array a)
            {
                var et = a.GetType().GetElementType();
                var copy = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(Copy(a.GetValue(i), et, map, depth + 1), i);
                return copy;
            }
            if (value is IList list)
            {
                var et = value.GetType().GetGenericArguments()[0];
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(Copy(item, et, map, depth + 1));
                return copy;
            }
            var result = New(value.GetType());
            foreach (var f in Fields(value.GetType()))
                f.SetValue(result, Copy(f.GetValue(value), f.FieldType, map, depth + 1));
            return result;
        }

        internal static object New(Type t)
        {
            return t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null || t.IsValueType
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);
        }
    }
}
