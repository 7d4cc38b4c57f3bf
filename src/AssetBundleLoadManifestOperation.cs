/*
 * Loads an AssetBundleManifest and stores it in AssetBundleManager.AssetBundleManifestObject when
 * the request finishes. Update returns true while the request is still pending and false once the
 * manifest is stored.
 */
using UnityEngine;

public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type) : base(bundleName, assetName, type)
	{
	}
	
	override public bool  Update()
	{
		base.Update();

		if (m_Request != null && m_Request.isDone)
		{
			AssetBundleManager.AssetBundleManifestObject = (AssetBundleManifest)GetAsset<AssetBundleManifest>();
			return false;
		}
		else
			return true;
	}
}
