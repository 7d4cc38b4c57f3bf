using UnityEngine;
namespace DeckList
{
	#region
	/// <summary>
	/// Actions offered for an existing deck in the list.
	/// </summary>
	public enum ACTION_TYPE
	{
		EDIT_DECK_NAME,	// デッキ名前変更
		DELETE_DECK,	// デッキ削除
	}
	// デッキ新規作成のとき現状態をクリアにするか 選択肢
	public enum CONFIRM_CREATE_DECK
	{
		/// <summary>
		/// CANCEL is 0, so a choice left unset reads as cancel.
		/// </summary>
		CANCEL,			// キャンセル
		SAMPLE_DECK,	// サンプルデッキを使用
		NEW_DECK,		// 新規デッキ作成
	}
	#endregion
}
