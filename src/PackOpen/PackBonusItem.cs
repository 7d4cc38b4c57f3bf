namespace PackOpen
{
	using General;
	using System.Collections;
	using UnityEngine;
	using UnityEngine.EventSystems;
	using UnityEngine.UI;

	/// <summary>
	/// ボーナスアイテム管理クラス
	/// </summary>
	public class PackBonusItem : MonoBehaviour
	{
		/// <summary>
		/// アイテムアイコン
		/// </summary>
		[Tooltip("アイテムアイコン")]
		[SerializeField]
		private Image m_ItemIcon = default;

		/// <summary>
		/// NEWアイコン
		/// </summary>
		[Tooltip("NEWアイコン")]
		[SerializeField]
		private GameObject m_NewIcon = default;

		/// <summary>
		/// アイテム名
		/// </summary>
		[Tooltip("報酬名")]
		[SerializeField]
		private Text m_ItemName = default;

		/// <summary>
		/// Start is called before the first frame update.
		/// </summary>
		private void Start()
		{
			// nothing.
		}

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="i_itemParam">Item data.</param>
		public IEnumerator Initialize(ObtainItemData i_itemParam)
		{
			// 画像
			m_ItemIcon.gameObject.SetActive(true);

			// NEW
			m_NewIcon.SetActive(i_itemParam.IsNew);

			// 報酬名
			m_ItemName.text = i_itemParam.Name;

			// Fills in right away; the coroutine form only matches callers that run it through
			// FromCoroutine.
			yield break;
		}
	}
}
