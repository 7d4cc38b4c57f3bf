/*
 * Pairs a loaded bundle with a reference count, which starts at 1 for the code that created it.
 */
using UnityEngine;

public class LoadedAssetBundle
{
	public UnityEngine.AssetBundle m_AssetBundle;
	public int m_ReferencedCount;
	
	public LoadedAssetBundle(UnityEngine.AssetBundle assetBundle)
	{
		m_AssetBundle = assetBundle;
		m_ReferencedCount = 1;
	}
}
