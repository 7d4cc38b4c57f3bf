using System.Linq;
using UnityEngine;

/// <summary>
/// Loads one asset from a bundle once AssetBundleManager has the bundle. Update returns true while
/// the bundle is still awaited.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected System.Type m_Type;
	protected AssetBundleRequest m_Request = null;

	public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	public override T GetAsset<T>()
	{
		return IsDone() ? m_Request.asset as T : null;
	}

	public override T[] GetAssets<T>()
	{
		return IsDone() ? m_Request.allAssets.Select(a => a as T).ToArray() : new T[0];
	}

	public override bool Update()
	{
		if (m_Request != null)
			return false;

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
		if (bundle == null)
			return true;

		m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
		return false;
	}

	public override bool IsDone()
	{
		return m_Request != null && m_Request.isDone;
	}

	public override bool IsError()
	{
		return false;
	}
}
