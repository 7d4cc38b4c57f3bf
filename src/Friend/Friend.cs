namespace Friend
{
	#region リスト詳細画面 タイプenum
	// 仮承認リストから来たときのタイプ
	public enum FriendDetailWindowType
	{
		/// <summary>
		/// NORMAL is 0 and applies when the window was not opened from a pending request.
		/// </summary>
		NORMAL,		// 通常
		PENDING,	// 仮承認
		WITHDRAW,	// 立消え
		REQUEST,	// 申請
	}
	#endregion

	#region リスト詳細画面 ボタン押下結果のenum
	// 承認
	public enum ApproveFriendStatus
	{
		/// <summary>
		/// Only SUCCESS is 0; every other value is a reason the approval did not go through.
		/// </summary>
		SUCCESS,		// 成功
		LIMITOVER,		// 上限を超えた
		WITHDRAW,		// 立消えしていた
		EXPIRATION,		// 有効期限が切れていた
	}
	// フレンド申請
	public enum DemandFriendStatus
	{
		/// <summary>
		/// LIMITOVER means the friend limit was reached.
		/// </summary>
		SUCCESS,
		LIMITOVER,
	}
	// リスト詳細画面 現プレイヤー状態
	public enum DemandFriendState
	{
		/// <summary>
		/// Whether this player sent the request or is waiting on it.
		/// </summary>
		REQUEST,	// 申請中
		PENDING,	// 承認待ち
	}
	#endregion
}
