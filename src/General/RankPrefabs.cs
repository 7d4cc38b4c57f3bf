/*
 * Holds the ordered list of rank prefabs. GetPrefab treats rank as 1-based, so rank 1 returns the
 * first entry.
 */
using System.Collections.Generic;
using UnityEngine;

namespace General
{
	public class RankPrefabs : ScriptableObject
	{
		/// RankPrefabに登録するゲームオブジェクトのリスト
		[SerializeField,Tooltip("ランクのプレファブのリスト")]
		private List<GameObject> prefabs;
		
		public GameObject GetPrefab (int rank)
		{
			return prefabs[rank - 1];
		}
	}
}
