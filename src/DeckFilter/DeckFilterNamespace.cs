/*
 * Filter and sort enums and the controller interfaces for the deck filter screen. IFilterData
 * extends the empty DeckEdit.IAccordionElementData, so filter entries can serve as accordion
 * elements. Toggle objects are initialized with their filter data and report value changes through
 * a callback.
 */
using System.Collections;
using System.Collections.ObjectModel;
using UnityEngine;
using UnityEngine.UI;

namespace DeckFilter
{
	public enum FILTER_TYPE
	{
		#region
		Cost,		// コスト
		DOB,		// 誕生日
		Category,	// カテゴリ
		Color,		// カード色
		Rarity,		// レア度
		Gold,		// 金ユニットの種類
		Race,		// レース
		Version,	// バージョン
		Foil,		// Foil情報
		IsHave,		// 所持枚数
		Favorite,	// お気に入り情報

		/// <summary>
		/// NUM equals 11, the number of filter kinds before it, so it can size per-type arrays or
		/// bound loops.
		/// </summary>
		NUM
		#endregion
	}
	#region フィルタ用enum
	public enum FILTER_FOIL_TYPE
	{
		#region
		/// <summary>
		/// Each filter enum uses DUMMY at value 0 to mark an unset choice.
		/// </summary>
		DUMMY,
		NORMAL,
		FOIL
		#endregion
	}
	public enum FILTER_IS_HAVE_TYPE
	{
		#region
		DUMMY,
		HAVE,
		NOT_HAVE
		#endregion
	}
	public enum FILTER_FAVORITE_TYPE
	{
		#region
		DUMMY,
		FAVORITE,
		NOT_FAVORITE
		#endregion
	}
	public enum FILTER_IS_GOLD_TYPE
	{
		#region
		DUMMY,
		GOLD,
		NOT_GOLD
		#endregion
	}
	#endregion

	#region ソート用enum
	public enum SIMPLE_SORT_COMMAND_ALL
	{
		#region
		DUMMY,
		ID,
		GET_STATE,
		RARITY,
		BP,
		COST,
		OP,
		CATEGORY,
		RACE,
		IN_DECK,
		DISCHARGE,
		ELEMENT,
		/// <summary>
		/// NUM is 12. Excluding DUMMY, that leaves 11 real sort commands.
		/// </summary>
		NUM
		#endregion
	}
	#endregion
	#region フィルタ画面用enum

	#region ソートしたリストが降順か昇順か判断するenum
	public enum  SORT_ORDER_TYPE
	{
		#region
		/// <summary>
		/// ASCEND is value 0, so a default order is ascending.
		/// </summary>
		ASCEND,		// 昇順
		DESCEND		// 降順
		#endregion
	}
	#endregion
	#endregion

	#region フィルタ画面関係のインターフェース定義
	// フィルタの処理を管理するコントローラインターフェースクラス
	public interface IDeckFilterWindowController
	{
		// 初期化処理
		IEnumerator Initialize(System.Action callbackEnd = null);
		// 再初期化処理
		IEnumerator ReInitialize();
		// フィルタ画面を開く
		void Open(System.Action callback = null);
		// フィルタ画面を閉じる
		void Close(System.Action callback = null, bool isOnlyClose = false);

		// セーブ処理
		void SaveProcess();
		// フィルタが保存されているか
		bool IsFilterSaved();

		// ゲームオブジェクト取得
		GameObject GetGameObject();
	}

	// フィルタで状態を保存する際のインターフェース
	public interface IFilterData : DeckEdit.IAccordionElementData
	{
		// 情報の取得
		FILTER_TYPE					FilterType		{ get; }
		/// <summary>
		/// Name and Ids expose only reads. Ids is a ReadOnlyCollection, so callers cannot add or
		/// remove ids through it.
		/// </summary>
		string						Name			{ get; }
		ReadOnlyCollection<int>		Ids				{ get; }
	}
	// 個々のフィルタ管理を行うコントローラインターフェースクラス
	public interface IDeckFilterToggleObject
	{
		// 初期化処理
		IEnumerator Initialize(	IFilterData filterData, int elementId,
								bool defaultIsOn, System.Action<ADeckFilterToggleObject,bool> onValueChanged);

		// 退避しているフィルタデータの取得
		IFilterData FilterData { get; }
		// ToggleをUnityで取得出来ない操作に使われる可能性があるから作った
		Toggle Toggle { get; }
	}

	// フィルタ画面の「OK」「キャンセル」を含めたダイアログ部分を管理するコントローラインターフェースクラス
	public interface IDeckFilterDialogController
	{
		/// <summary>
		/// Open and Close default the time argument to 0.3f when callers omit it.
		/// </summary>
		IEnumerator Initialize(System.Action callbackEnd);
		IEnumerator ReInitialize();

		// フィルタ画面を開く
		void Open(System.Action callback, float time = 0.3f);
		// フィルタ画面を閉じる
		void Close(System.Action callback, float time = 0.3f);
	}
	#endregion
}
