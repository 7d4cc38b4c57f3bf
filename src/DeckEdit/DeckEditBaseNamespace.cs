/*
 * Shared enums and interfaces for the deck-edit screens. IDeckViewController extends
 * IDeckSceneController, so every deck view also answers the initialized and alive checks and
 * provides finalization. Each setup method returns IEnumerator so it can run as a Unity coroutine.
 * The SetAction methods only register callbacks that the implementing view invokes later. A
 * same-named IInfiniteScrollSetup in DeckEdit.CardPool has different signatures. Code that imports
 * both namespaces must qualify the name, or it will not compile.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;

namespace DeckEdit
{
	#region enum定義
	// カードの詳細タイプのEnum定義
	public enum CARD_DETAIL_TYPE
	{
		// 共通
		COMMON,

		// デッキ編集
		DECK_EDIT,

		// パックオープン
		PACK_OPEN,
	}
	#endregion

	#region
	// WindowのEnum定義
	public enum WindowType
	{
		/// <summary>
		/// NONE is value 0, so an unassigned WindowType field reads as no window.
		/// </summary>
		NONE,

		// カード詳細画面
		CARD_DETAIL,

		// フィルタ画面
		FILTER,

		// エージェント選択画面
		AGENT
	}
	#endregion

	#region 色情報のついたバンド情報
	// バンドの付属情報（色）のEnum定義
	public enum ATTACH_TYPE
	{
		// デッキ内枚数
		IN_DECK = 0,

		// Foil
		FOIL = 1,

		// Rare
		R = 2,

		// SuperRare
		SR = 3,

		// VeryRare
		VR = 4,

		// 金ユニット
		GOLD_UNIT = 5,

		// 金インターセプト
		GOLD_INTERCEPT = 6,

		// 金トリガー
		GOLD_TRIGGER = 7,

		// デッキに追加するカード
		ADD_DECK = 8,

		// Num
		NUM = 9
	}
	#endregion

	#region デッキ編集シーン関係のインターフェース
	// 各シーンが生存しているかどうか返す処理
	public interface IDeckSceneController
	{
		// 初期化がされているかのチェック
		bool IsInitialized();
		// 終了処理
		void FinalizeProcess();
		// 生存確認
		bool IsAlive();
	}
	// ビューに依存したコントローラインターフェースクラス
	public interface IDeckViewController : IDeckSceneController
	{
		#region メソッド

		// デッキビュー初期化
		IEnumerator Initialize(	IPlayerDeckInfo deckInfo,
								System.Action callbackClose);
		// 閉じるボタン実行関数の登録
		void SetActionClose(System.Action callback);
		// 一つ前のシーンに戻る処理の実行
		void SetActionBackSceneProcess(System.Action callback);
		// デッキのクリア
		void SetActionClearDeck(System.Action callback);
		// デッキコピー実行予約
		void SetActionCopyDeck(System.Action callback);
		// デッキペースト予約
		void SetActionPasteDeck(System.Action callback);
		// RebuildまたはCommitを行う必要があるかの処理を実行
		void SetActionChangeIsNeedRebuild(System.Action<bool> callback);
		// ゴールドの数を変更
		void SetActionChangeGoldEnabled(System.Action<int> callback);

		// デッキビュー開く前処理
		void PreOpen(UserDeckData deckData,
					bool isNeedRebuild,
					System.Action callback);
		// デッキビューを開く
		void Open();
		// デッキビューを閉じる
		void Close();
		// デッキビューのまま有効/無効切り替え
		void ChangeEnabledDisplay(bool isEnabled);
		// デッキデータをビューに読み込む
		void LoadDeck(UserDeckData deckData);
		// 表示切替処理
		void ChangeView();
		// デッキのコピー
		void CopyDeck();
		// デッキのペースト
		void PasteDeck();
		// デッキのクリア
		void ClearDeck();
		#endregion
	}
	// カード詳細画面の管理をするコントローラインターフェースクラス
	public interface IWindowController
	{
		// コントローラにパラメータを渡す
		void SetParameter(ReadOnlyCollection<int> cardIds,
							int cardIdArt);
		// 初期化処理
		IEnumerator Initialize(System.Action callbackEnd);
		// 再初期化処理
		IEnumerator ReInitialize(System.Action callbackEnd);
	}
	#endregion

	#region その他共通インターフェース
	// スクロール情報を初期化する処理
	public interface IInfiniteScrollSetup
	{
		// アイテムセットアップした後の処理
		void OnPostSetupItems();
		// 更新を行う処理
		void OnUpdateItem(int itemCount, GameObject obj);
		// オブジェクト生成時の処理
		void OnInitializeAttachObject(GameObject obj);
	}
	// ドラッグ時のインターフェース
	public interface IObservableDrag
	{
		// ドラッグ開始時
		System.IObservable<UnityEngine.Vector2> OnDragStartAsObservable { get; }
		// ドラッグ終了時
		System.IObservable<UnityEngine.Vector2> OnDragEndAsObservable { get; }
	}
	#endregion

	#region データ共通インターフェース
	/// <summary>
	/// Read-only view of one player's deck together with that player's identity and rank. It is
	/// passed into IDeckViewController.Initialize. There are no setters, so the view cannot change
	/// this data through the interface.
	/// </summary>
	public interface IPlayerDeckInfo
	{
		#region
		/// <summary>
		/// Deck and User are typed through the Alralin data interfaces, and DeckInstance through
		/// the matchmaking data types. These are fully qualified because this file does not import
		/// those namespaces.
		/// </summary>
		Alralin.Modules.Data.interfaces.IDeck			Deck			{ get; }
		Alralin.Modules.Data.interfaces.IUser			User			{ get; }
		string										PlayerName		{ get; }
		int											PlayerRank		{ get; }
		Alralin.Modules.MatchMaking.Data.DeckInstance	DeckInstance	{ get; }
		#endregion
	}
	#endregion
}
