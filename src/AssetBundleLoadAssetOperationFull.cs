using System.Linq;
using UnityEngine;

/// <summary>
/// Loads one asset from a bundle once AssetBundleManager has the bundle. Update returns true while
/// the bundle is still awaited. A text asset or ScriptableObject that ships with the code under Resources,
/// at the path the bundle was built from, is read from there, as the simulation mode reads the project's asset.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadAssetOperation
{
	protected string m_AssetBundleName;
	protected string m_AssetName;
	protected System.Type m_Type;
	protected AssetBundleRequest m_Request = null;
	protected Object m_Resource = null;

	public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
	{
		m_AssetBundleName = bundleName;
		m_AssetName = assetName;
		m_Type = type;
	}

	public override T GetAsset<T>()
	{
		if (m_Resource != null)
			return m_Resource as T;
		return IsDone() ? m_Request.asset as T : null;
	}

	public override T[] GetAssets<T>()
	{
		if (m_Resource != null)
			return new T[] { m_Resource as T };
		return IsDone() ? m_Request.allAssets.Select(a => a as T).ToArray() : new T[0];
	}

	public override bool Update()
	{
		if (m_Request != null || m_Resource != null)
			return false;

		LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
		if (bundle == null)
			return true;

		// "resources/texts/tipsdata.json.asset" was built from Resources/Texts/TipsData.json.
		if ((m_Type == typeof(TextAsset) || m_Type.IsSubclassOf(typeof(ScriptableObject))) && m_AssetBundleName.StartsWith("resources/"))
		{
			string path = m_AssetBundleName.Substring(0, m_AssetBundleName.LastIndexOf('/') + 1) + m_AssetName.Split('.')[0];
			m_Resource = Resources.Load(path.Substring("resources/".Length), m_Type);
		}
		if (m_Resource == null)
			m_Request = bundle.m_AssetBundle.LoadAssetAsync(m_AssetName, m_Type);
		return false;
	}

	public override bool IsDone()
	{
		return m_Resource != null || (m_Request != null && m_Request.isDone);
	}

	public override bool IsError()
	{
		return false;
	}
}
