/*
 * Tags a Button with the sort command it triggers, which is set in the inspector; when the button
 * is clicked, the sort window passes Sort, together with the chosen order, to its end callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.StaticData.Types;

namespace DeckEdit
{
	/// <summary>
	/// デッキフィルターソートBTNオブジェクト
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class DeckFilterSortButtonObject : MonoBehaviour
	{
		#region 汎用メンバ//（MonoBehaviour継承前提）
		[SerializeField] private DeckFilter.SIMPLE_SORT_COMMAND_ALL m_Sort;
		#endregion

		#region 汎用プロパティ
		/// <summary>ソート方法値</summary>
		public DeckFilter.SIMPLE_SORT_COMMAND_ALL Sort { get { return m_Sort; } }
		/// <summary>ボタン</summary>
		public Button Button { get { return this.GetComponent<Button>(); } }
		#endregion
	}
}
