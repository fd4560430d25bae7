// Stand-in for the Unity engine's Resources: reads the project's Resources/ folder (copied beside the
// program). "<path>.prefab.json" is a prefab and "<path>.asset.json" a ScriptableObject (see Prefab.cs),
// a ".png" a Texture2D; any other file is a TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (!cache.TryGetValue(path, out asset) || asset == null)
            {
                asset = Read(path);
                if (asset == null)
                    return null;
                cache[path] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        static Object Read(string path)
        {
            var full = Path.Combine(root, path);
            if (File.Exists(full + ".prefab.json"))
                return Prefab.Read(File.ReadAllText(full + ".prefab.json"));
            if (File.Exists(full + ".asset.json"))
                return Prefab.ReadAsset(File.ReadAllText(full + ".asset.json"), Path.GetFileName(path));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir))
                return null;
            var file = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault();
            if (file == null)
                return null;
            if (file.EndsWith(".png"))
            {
                var texture = new Texture2D(1, 1) { name = Path.GetFileName(path) };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            return new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));

        /// <summary>
        /// Loads at once, during the call, unlike Unity, which loads in the background.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var key in cache.Where(p => p.Value == assetToUnload).Select(p => p.Key).ToArray())
                cache.Remove(key);
        }

        /// <summary>
        /// Unloads nothing, unlike Unity, which frees assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(byte[] data)
        {
            this.data = data;
        }

        public TextAsset(string text) : this(System.Text.Encoding.UTF8.GetBytes(text))
        {
        }

        public byte[] bytes => data;

        public string text
        {
            get
            {
                var s = System.Text.Encoding.UTF8.GetString(data);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        public override string ToString() => text;
    }
}
