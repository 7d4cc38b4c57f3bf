// Stand-in for Unity's asset and download types (Unity engine): AudioClip, ScriptableObject,
// AssetBundle and its manifest, Caching and WWW. There is no network: a WWW finishes at once, with the
// file of the asset download server stand-in (stubs/AssetServer) or with an error; an asset bundle holds
// blank placeholders.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class AssetBundle : Object
	{
		public Object LoadAsset(string name, Type type) { return Resources.Placeholder(name, type); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type) { return new AssetBundleRequest(LoadAsset(name, type)); }

		public void Unload(bool unloadAllLoadedObjects) { m_Destroyed = true; }
	}

	/// <summary>A load from a bundle: done at once.</summary>
	public class AssetBundleRequest : AsyncOperation
	{
		private readonly Object m_Asset;

		internal AssetBundleRequest(Object asset) { m_Asset = asset; }

		public Object asset { get { return m_Asset; } }

		public Object[] allAssets { get { return new[] { m_Asset }; } }
	}

	/// <summary>The list of bundles and their dependencies: empty, as no bundle was built.</summary>
	public sealed class AssetBundleManifest : Object
	{
		public string[] GetAllAssetBundles() { return new string[0]; }
	}

	public static class Caching
	{
		public static bool CleanCache() { return true; }
	}

	/// <summary>A download that never reaches a network: done at once, from the asset download server stand-in.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		public WWW(string url)
		{
			this.url = url;
			string error;
			text = AssetServer.Files.Get(url, out error) ?? string.Empty;
			this.error = error;
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public string text { get; private set; }
		public Texture2D texture { get { return new Texture2D(2, 2); } }

		public override bool keepWaiting { get { return false; } }

		public void Dispose() { }
	}
}
