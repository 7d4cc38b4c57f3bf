/*
 * Tags a Button with the sort order it stands for, which is set in the inspector; the sort window
 * reads Order both to switch between order buttons and to tell whether ascending is chosen.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
	/// <summary>
	/// デッキフィルターオーダーBTNオブジェクト
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class DeckFilterOrderButtonObject : MonoBehaviour
	{
		#region 汎用メンバ//（MonoBehaviour継承前提）
		[SerializeField] private DeckFilter.SORT_ORDER_TYPE m_Order;
		#endregion

		#region 汎用プロパティ
		/// <summary>オーダー</summary>
		public DeckFilter.SORT_ORDER_TYPE Order { get { return m_Order; } }
		/// <summary>ボタン</summary>
		public Button Button { get { return this.GetComponent<Button>(); } }
		#endregion
	}
}
