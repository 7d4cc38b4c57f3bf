/*
 * Adds the prefab for a rank as a child of a GameObject through the SetRank extension, loading the
 * RankPrefabs asset once through AssetLoader and caching it in a static field.
 */
using General;
using UniRx;
using UnityEngine;

namespace General
{
	public static class RankPrefabManger
	{
		private static RankPrefabs prefabs = null;
		
		/// <summary>
		/// ランクを受け取り、対応するプレファブを子として生成する。
		/// </summary>
		public static void SetRank(this GameObject origin,int rank)
		{
			// Calls made before the first load finishes each start their own load, and the last
			// result to arrive stays in the cache.
			if(prefabs == null)
			{
				var path = ("Resources/Prefabs/General/RankPrefabs.asset.asset").ToLower();
				var assetName = ("RankPrefabs").ToLower();
				SingletonMonoBehaviour<AssetLoader>.Instance.GetAsset<RankPrefabs>(path, assetName)
					.Subscribe(prefabs_ => {
						prefabs = prefabs_;
						var prefab = prefabs.GetPrefab(rank);
						origin.CreateAddChild(prefab);
					}).AddTo(origin);
			}else{
				var prefab = prefabs.GetPrefab(rank);
				origin.CreateAddChild(prefab);
			}
		}
	}
}
