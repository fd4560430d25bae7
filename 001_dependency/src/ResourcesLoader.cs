/*
 * Loads assets by path, from an optionally downloaded zip bundle first and otherwise from Unity
 * Resources. The download is started, then polled with IsLoadingFinished and LoadingProgress. It
 * must be completed with FinishLoadingResourcesBundle before any bundle lookup finds anything.
 * Each asset unpacked from the bundle is cached by path until the cache is cleared.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using UnityEngine;

public class ResourcesLoader
{
	static ResourcesLoader _instance;

	public static ResourcesLoader instance
	{
		get { return _instance ?? (_instance = new ResourcesLoader()); }
	}

	// The address of the resource bundle (a zip of resource files); none means nothing to download.
	public static string bundleUrl = System.Environment.GetEnvironmentVariable("RESOURCES_BUNDLE_URL");

	WWW request;
	string error;
	ZipArchive bundle;
	readonly Dictionary<string, Object> bundleAssets = new Dictionary<string, Object>();

	public void StartLoadingResourcesBundle()
	{
		error = null;
		// With no bundle address the request stays null, so loading counts as finished at once
		// with progress 1.
		request = string.IsNullOrEmpty(bundleUrl) ? null : new WWW(bundleUrl);
	}

	public bool IsLoadingFinished
	{
		get { return request == null || request.isDone; }
	}

	public float LoadingProgress
	{
		get { return request == null ? 1f : request.progress; }
	}

	public string ErrorString
	{
		// An unpack error set by FinishLoadingResourcesBundle wins over the download's own error.
		get { return error ?? (request != null && !string.IsNullOrEmpty(request.error) ? request.error : null); }
	}

	public void FinishLoadingResourcesBundle()
	{
		// Does nothing until the download is done without error. A failed download keeps its
		// request, so ErrorString still reports it.
		if (request == null || !request.isDone || !string.IsNullOrEmpty(request.error))
			return;
		try
		{
			// The whole download stays in memory as the archive's stream. The cache is reset
			// because its assets came from an earlier bundle.
			bundle = new ZipArchive(new MemoryStream(request.bytes));
			bundleAssets.Clear();
		}
		catch (InvalidDataException)
		{
			error = "Resources bundle is damaged";
		}
		request = null;
	}

	public static Object Load(string path, bool fromBundle = false, bool logMissing = false)
	{
		return Load(path, typeof(Object), fromBundle, logMissing);
	}

	public static T Load<T>(string path, bool fromBundle = false) where T : Object
	{
		return Load(path, typeof(T), fromBundle, false) as T;
	}

	static Object Load(string path, System.Type type, bool fromBundle, bool logMissing)
	{
		var asset = fromBundle ? instance.FromBundle(path) : null;
		// Bundled prefabs come back as GameObjects, so a requested component type is taken from
		// that object.
		if (asset is GameObject go && typeof(Component).IsAssignableFrom(type))
			asset = go.GetComponent(type);
		// Falls back to Resources when the bundle has nothing or returned the wrong type, so
		// bundle entries override Resources only for a matching type.
		if (asset == null || !type.IsInstanceOfType(asset))
			asset = Resources.Load(path, type);
		if (asset == null && logMissing)
			Debug.LogError("ResourcesLoader.Load : not found " + path);
		return asset;
	}

	Object FromBundle(string path)
	{
		Object asset;
		if (bundle == null)
			return null;
		if (bundleAssets.TryGetValue(path, out asset) && asset != null)
			return asset;
		foreach (var entry in bundle.Entries)
		{
			// Entries match by path plus a dot, so the first entry with any extension wins: path
			// ui/logo matches ui/logo.png.
			if (!entry.FullName.StartsWith(path + "."))
				continue;
			var data = new MemoryStream();
			using (var stream = entry.Open())
				stream.CopyTo(data);
			var bytes = data.ToArray();
			var texture = new Texture2D(2, 2);
			// Entries ending in .prefab.json are parsed as prefabs. Any other entry is tried as an
			// image, and anything that does not load as one becomes a TextAsset of the raw bytes.
			if (entry.FullName.EndsWith(".prefab.json"))
				asset = Prefab.Read(System.Text.Encoding.UTF8.GetString(bytes));
			else if (texture.LoadImage(bytes))
				asset = texture;
			else
				asset = new TextAsset(bytes);
			// Named after the file part of the requested path, which has no extension: ui/logo
			// gives logo.
			asset.name = Path.GetFileName(path);
			bundleAssets[path] = asset;
			return asset;
		}
		return null;
	}

	public static void UnloadUnpacked()
	{
		instance.bundleAssets.Clear();
	}

	public static void UnloadAsset(Object asset)
	{
		// Iterates over a copy because removing entries while enumerating the dictionary would
		// throw. Every path mapped to the asset is removed.
		foreach (var pair in new List<KeyValuePair<string, Object>>(instance.bundleAssets))
			if (pair.Value == asset)
				instance.bundleAssets.Remove(pair.Key);
		Resources.UnloadAsset(asset);
	}
}
