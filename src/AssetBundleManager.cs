using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Loads asset bundles and the assets and scenes in them, and drives the operations in progress
/// each frame. No bundle is downloaded here: a bundle is the engine's empty AssetBundle, its text
/// assets ship under Resources (see AssetBundleLoadAssetOperationFull), its other assets are the
/// engine's blank placeholders, and a scene is loaded by name.
/// </summary>
public class AssetBundleManager : MonoBehaviour
{
	static Dictionary<string, LoadedAssetBundle> m_LoadedAssetBundles = new Dictionary<string, LoadedAssetBundle>();
	static List<AssetBundleLoadOperation> m_InProgressOperations = new List<AssetBundleLoadOperation>();

	public static AssetBundleManifest AssetBundleManifestObject { get; set; }

	/// <summary>
	/// Raised when a bundle list or bundle cannot be had.
	/// </summary>
	public static readonly Subject<Unit> OnError = new Subject<Unit>();

	public static AssetBundleLoadManifestOperation Initialize(string manifestAssetBundleName)
	{
		LoadAssetBundle(manifestAssetBundleName);
		return Add(new AssetBundleLoadManifestOperation(manifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest)));
	}

	public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
	{
		LoadedAssetBundle bundle;
		m_LoadedAssetBundles.TryGetValue(assetBundleName, out bundle);
		return bundle;
	}

	/// <summary>
	/// isDownloadOnly loads the bundle as well: there is no cache to fill apart from loading it.
	/// </summary>
	public static AssetBundleLoadAssetOperation LoadAssetAsync(string assetBundleName, string assetName, Type type, bool isDownloadOnly)
	{
		LoadAssetBundle(assetBundleName);
		return Add(new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type));
	}

	public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive)
	{
		LoadAssetBundle(assetBundleName);
		return Add(new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive));
	}

	static void LoadAssetBundle(string assetBundleName)
	{
		LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName);
		if (bundle != null)
		{
			bundle.m_ReferencedCount++;
			return;
		}
		AssetBundle assetBundle = new AssetBundle();
		assetBundle.name = assetBundleName;
		m_LoadedAssetBundles.Add(assetBundleName, new LoadedAssetBundle(assetBundle));
	}

	/// <summary>
	/// Drops one reference; the bundle is unloaded when none is left.
	/// </summary>
	public static void UnloadAssetBundle(string assetBundleName)
	{
		LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName);
		if (bundle == null)
			return;
		if (--bundle.m_ReferencedCount > 0)
			return;
		bundle.m_AssetBundle.Unload(false);
		m_LoadedAssetBundles.Remove(assetBundleName);
	}

	/// <summary>
	/// Unloads the bundle whatever its references, so that the next load takes it afresh.
	/// </summary>
	public static IObservable<Unit> RemoveAssetBundle(string assetBundleName)
	{
		LoadedAssetBundle bundle = GetLoadedAssetBundle(assetBundleName);
		if (bundle != null)
		{
			bundle.m_ReferencedCount = 1;
			UnloadAssetBundle(assetBundleName);
		}
		return Observable.ReturnUnit();
	}

	static T Add<T>(T operation) where T : AssetBundleLoadOperation
	{
		if (FindObjectOfType<AssetBundleManager>() == null)
		{
			GameObject go = new GameObject("AssetBundleManager", typeof(AssetBundleManager));
			DontDestroyOnLoad(go);
		}
		m_InProgressOperations.Add(operation);
		return operation;
	}

	void Update()
	{
		for (int i = 0; i < m_InProgressOperations.Count;)
		{
			// Taken out before its Update and put back while it goes on, so that a load that throws
			// leaves the list as a finished one does, and the operations after it still run.
			AssetBundleLoadOperation operation = m_InProgressOperations[i];
			m_InProgressOperations.RemoveAt(i);
			if (operation.Update())
				m_InProgressOperations.Insert(i++, operation);
		}
	}
}
