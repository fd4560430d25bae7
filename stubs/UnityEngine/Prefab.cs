// Stand-in for the Unity engine's prefab assets: a small JSON file becomes a GameObject outside the scene.
// {"name": "N", "active": true, "components": [{"type": "ClassName", "field": value}], "children": [...]}
// A string "#path/to/child" names an object of the prefab (the root is "#"); a field of a component
// type gets that object's component; any other string names an asset under Resources/.
// "<path>.asset.json" is a ScriptableObject asset: {"type": "ClassName", "field": value}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Prefab
    {
        public static GameObject Read(string json)
        {
            var fixups = new List<Action<GameObject>>();
            var root = Build(JsonDocument.Parse(json).RootElement, fixups);
            foreach (var f in fixups)
                f(root);
            return root;
        }

        public static ScriptableObject ReadAsset(string json, string name)
        {
            var e = JsonDocument.Parse(json).RootElement;
            var typeName = e.GetProperty("type").GetString();
            var type = FindType(typeName) ?? throw new Exception("Asset type not found: " + typeName);
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            asset.name = name;
            foreach (var p in e.EnumerateObject().Where(p => p.Name != "type"))
            {
                var f = SerializedField(type, p.Name);
                f.SetValue(asset, Convert(p.Value, f.FieldType, null));
            }
            return ScriptableObject.Enable(asset);
        }

        static GameObject Build(JsonElement e, List<Action<GameObject>> fixups)
        {
            JsonElement v;
            var go = new GameObject(e.TryGetProperty("name", out v) ? v.GetString() : "GameObject", false);
            if (e.TryGetProperty("active", out v) && !v.GetBoolean())
                go.SetActive(false);
            if (e.TryGetProperty("tag", out v))
                go.tag = v.GetString();
            if (e.TryGetProperty("components", out v))
                foreach (var ce in v.EnumerateArray())
                {
                    var typeName = ce.GetProperty("type").GetString();
                    var type = FindType(typeName) ?? throw new Exception("Prefab component type not found: " + typeName);
                    var c = type == typeof(Transform) ? go.transform : go.Attach(type);
                    foreach (var p in ce.EnumerateObject().Where(p => p.Name != "type"))
                    {
                        var f = SerializedField(type, p.Name);
                        var value = p.Value;
                        fixups.Add(root => f.SetValue(c, Convert(value, f.FieldType, root)));
                    }
                }
            if (e.TryGetProperty("children", out v))
                foreach (var ch in v.EnumerateArray())
                    Build(ch, fixups).transform.SetParent(go.transform, false);
            return go;
        }

        static FieldInfo SerializedField(Type type, string name)
        {
            // An unknown field name throws here, while Unity's deserializer skips data that
            // matches no field.
            return Serialization.Fields(type).FirstOrDefault(x => x.Name == name) ?? throw new Exception(type.Name + " has no serialized field " + name);
        }

        internal static Type FindType(string name)
        {
            return LoadedTypes().FirstOrDefault(x => x.FullName == name || x.Name == name);
        }

        internal static IEnumerable<Type> LoadedTypes()
        {
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (var t in types)
                    yield return t;
            }
        }

        static object Convert(JsonElement v, Type type, GameObject root)
        {
            if (v.ValueKind == JsonValueKind.Null)
                return null;
            if (v.ValueKind == JsonValueKind.String && v.GetString().StartsWith("#") && typeof(Object).IsAssignableFrom(type))
            {
                var t = root.transform.Find(v.GetString().Substring(1));
                if (t == null)
                    return null;
                return type == typeof(GameObject) ? (object)t.gameObject : t.GetComponent(type);
            }
            if (type == typeof(string))
                return v.GetString();
            if (type == typeof(bool))
                return v.GetBoolean();
            if (type.IsEnum)
                return v.ValueKind == JsonValueKind.String ? Enum.Parse(type, v.GetString()) : Enum.ToObject(type, v.GetInt64());
            if (type.IsPrimitive)
                return System.Convert.ChangeType(v.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                var et = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = v.EnumerateArray().Select(x => Convert(x, et, root)).ToArray();
                if (type.IsArray)
                {
                    var a = Array.CreateInstance(et, items.Length);
                    for (int i = 0; i < items.Length; i++)
                        a.SetValue(items[i], i);
                    return a;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items)
                    list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && v.ValueKind == JsonValueKind.String)
                return Resources.Load(v.GetString(), type);
            var obj = Serialization.New(type);
            foreach (var p in v.EnumerateObject())
            {
                var f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                    f.SetValue(obj, Convert(p.Value, f.FieldType, root));
            }
            return obj;
        }
    }
}
