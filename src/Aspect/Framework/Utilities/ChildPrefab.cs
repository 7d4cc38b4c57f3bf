/*
 * Instantiates each configured prefab once at Start, names it, parents it under this object in
 * local or world space, passes it to the configured event, and then removes this component.
 * ChildPrefabParameter holds one entry's settings, OnCreateChildEvent is the serializable
 * UnityEvent that receives each new child, and ChildPrefab walks the array in order.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Aspect.Framework.Utilities
{
	/// <summary>
	/// 子ノードに設定するPrefabの設定データ
	/// </summary>
	[System.Serializable]
	public class ChildPrefabParameter
	{
		/// <summary>
		/// 空間設定
		/// </summary>
		public enum SpaceType
		{
			LocalSpace,	/// 親との相対的な位置、角度、スケールを維持したままネストする
			WorldSpace	/// ネストする前の位置、角度、スケールを維持する
		}

		/// <summary>
		/// 子ノードにするPrefab
		/// </summary>
		[Tooltip("子ノードにするPrefab")]
		public GameObject Prefab;

		/// <summary>
		/// 子要素のルート空間への登録タイプ
		/// </summary>
		[Tooltip("LocalSpace:親との相対的な位置、角度、スケールを維持したままネストする WorldSpace:ネストする前の位置、角度、スケールを維持する")]
		public SpaceType Space;

		/// <summary>
		/// 子ノードが作成された時に呼ばれる
		/// </summary>
		[Tooltip("子ノード追加時のイベント")]
		public OnCreateChildEvent OnCreateChild;

		/// <summary>
		/// 子要素登録後のノード名
		/// </summary>
		[Tooltip("ノード名の設定 空欄の場合はPrefabの名前を使用します")]
		public string Name = string.Empty;
	}

	/// <summary>
	/// 子Prefabセット処理（カスタムイベント）
	/// </summary>
	[System.Serializable]
	public class OnCreateChildEvent : UnityEvent<GameObject> { }


	/// <summary>
	/// 子Prefabを設定 Startで呼ばれます。
	/// </summary>
	public class ChildPrefab : MonoBehaviour
	{
		/// <summary>
		/// 子Prefab設定データ
		/// </summary>
		[SerializeField]
		[Tooltip("子Prefabの設定")]
		private ChildPrefabParameter[] _Parameters;

		/// <summary>
		/// オブジェクト生成
		/// </summary>
		private void Start()
		{
			// Entries are handled in array order, so the children are appended as siblings in that
			// same order.
			foreach (var param in _Parameters)
			{
				GameObject child = Instantiate(param.Prefab) as GameObject;
				if (child != null)
				{
					// An empty Name falls back to the prefab's own name, which also drops the
					// "(Clone)" suffix that Instantiate adds.
					if (param.Name.Length > 0)
					{
						child.name = param.Name;
					}
					else
					{
						child.name = param.Prefab.name;
					}

					switch (param.Space)
					{
					case ChildPrefabParameter.SpaceType.LocalSpace:
						// false keeps the prefab's stored local position, rotation and scale
						// relative to this transform; true keeps the world pose the child had when
						// it was instantiated.
						child.transform.SetParent(transform, false);
						break;
					case ChildPrefabParameter.SpaceType.WorldSpace:
						child.transform.SetParent(transform, true);
						break;
					}

					if (param.OnCreateChild != null)
					{
						param.OnCreateChild.Invoke(child);
					}
				}
			}

			// Only this component is removed; the GameObject and the children it created stay.
			Destroy(this);
		}
	}
}
