/*
 * A load operation that also returns its loaded assets, one or all, typed as UnityEngine.Object
 * subclasses.
 */
using UnityEngine;

public abstract class AssetBundleLoadAssetOperation : AssetBundleLoadOperation
{
	public abstract T GetAsset<T>() where T : UnityEngine.Object;

    public abstract T[] GetAssets<T>() where T : UnityEngine.Object;
}
