using Alralin.Modules.StaticData.Types;
using UnityEngine;
using System.Collections.Generic;

namespace DeckEdit
{
	public class DeckEditDefine
	{
		#region Error Message
		public enum ERROR_ID
		{
			NONE,
			INVALIDE_PROCESS ,
			INVALIDE_PROCESS_NO_DIALOG ,
			// カード詳細画面
			DETAIL_CANT_CREATE_DUST_PR_CARD ,
			DETAIL_CANT_CREATE_OVER_UPPER_LIMIT ,
			DETAIL_CANT_CREATE_NOT_ENOUGH_RP ,
			DETAIL_CANT_DUST_BY_STARTER_CARD_COUNT ,
			DETAIL_CANT_DUST_CARD_IN_DECK ,
			DETAIL_CANT_DUST_OVER_UNDER_LIMIT ,
		}
		
		public class ErrorMessage
		{
			public string Title { get ; private set ; }
			public string Message { get ; private set ; }
			public ErrorMessage( string title = "" , string message = "" )
			{
				Title = title;
				Message = message;
			}
		}
		
		/// <summary>
		/// INVALIDE_PROCESS_NO_DIALOG carries text like any other id; whether a dialog is shown is
		/// decided by the caller. An id missing from this table gets empty text from
		/// GetErrorMessage.
		/// </summary>
		public static readonly Dictionary<ERROR_ID, ErrorMessage> ErrorInfos = new Dictionary<ERROR_ID, ErrorMessage>()
		{
			// エラー無し
			{ ERROR_ID.NONE , new ErrorMessage( string.Empty ,                                  string.Empty ) },
			// 不正な処理
			{ ERROR_ID.INVALIDE_PROCESS , new ErrorMessage( string.Empty ,                      "エラー" ) },
			{ ERROR_ID.INVALIDE_PROCESS_NO_DIALOG , new ErrorMessage( string.Empty ,                      "エラー" ) },
			// カード詳細画面
			{ ERROR_ID.DETAIL_CANT_CREATE_OVER_UPPER_LIMIT , new ErrorMessage( string.Empty ,   "所持できるカードは\n最大で9枚までです。" ) },
			{ ERROR_ID.DETAIL_CANT_CREATE_NOT_ENOUGH_RP , new ErrorMessage( string.Empty ,      "RPが不足しています。" ) },
			{ ERROR_ID.DETAIL_CANT_DUST_BY_STARTER_CARD_COUNT , new ErrorMessage( string.Empty , "スターターデッキに入っている\n枚数以下には分解できません。" ) },
			{ ERROR_ID.DETAIL_CANT_DUST_CARD_IN_DECK , new ErrorMessage( string.Empty ,         "使用しているデッキがあります。" ) },
			{ ERROR_ID.DETAIL_CANT_DUST_OVER_UNDER_LIMIT , new ErrorMessage( string.Empty ,     "これ以上分解できません。" ) },
			{ ERROR_ID.DETAIL_CANT_CREATE_DUST_PR_CARD , new ErrorMessage( string.Empty ,       "PRカードは作成／分解できません。" ) },
			
		} ;
		
		/// <summary>
		/// 各様rank名.
		/// </summary>
		public static readonly string[] DECK_RANK_NAMES = new string[]
		{
			"E",
			"D",
			"C",
			"B",
			"A",
			"S" ,
		} ;

		#endregion // Error Message
		
		/// <summary>
		/// Mission id used to mark the deck-edit tutorial.
		/// </summary>
		public static readonly int MISSION_ID_DECKEDIT_TUTORIAL = 2 ;
		
		/// <summary>
		/// 無効なデッキID.
		/// </summary>
		public static readonly int INVALID_DECK_ID = -1 ;
		/// <summary>
		/// デッキ最大数.
		/// </summary>
		public static readonly int DECK_MAX = 9 ;
		/// <summary>
		/// デッキ名の長さ.
		/// </summary>
		public static readonly int DECK_NAME_LENGTH = 12 ;
		/// <summary>
		/// デッキ内有効最大カード枚数.
		/// </summary>
		public static readonly int VALID_CARD_COUNT_IN_DECK = 40 ;
		/// <summary>
		/// サンプルデッキ情報のフォルダとファイル名(Resources/Texts/DeckEdit/SampleDeckList).
		/// </summary>
		public static readonly string PATH_SAMPLE_DECK_DATAS = "Texts/DeckEdit/" ;
		public static readonly string FILE_NAME_SAMPLE_DECK_DATAS = "SampleDeckList" ;

		/// <summary>
		/// デッキ詳細のスクロール対象アイテムの個数.
		/// </summary>
		public static readonly int DECK_DETAIL_SCROLL_ITEM_NUM = 4 ;
		
		/// <summary>
		/// [デッキビュアー] 横に並んで表示できるカード数.
		/// </summary>
		public static readonly int DECK_VIEWER_HORIZONTAL_CARD_NUM = 10 ;
		
		/// <summary>
		/// ソート時にSEを流す個数.
		/// ※多いとブチブチ言い出す.
		/// </summary>
		public static readonly int PLAY_SE_COUNT_MAX_TO_SORT = 8 ;

		/// <summary>
		/// カードのドラッグ移動距離判定距離.
		/// </summary>
		public static readonly float DISTANCE_DETECT_DRAG = 100.0f ;

		/// <summary>
		/// ドラッグ中オブジェクトのスケール.
		/// </summary>
		public static readonly Vector2 DRAGGING_OBJECT_SCALE = new Vector2( 1.5f , 1.5f ) ;

		/// <summary>
		/// デッキ名の未設定デフォルト.
		/// </summary>
		public static readonly string DECK_NAME_DEFAULT = "―" ;
		
		/// <summary>
		/// デッキに入れられないカードの色.
		/// </summary>
		public static readonly Color COLOR_DONOT_ADDINDECK_CARD = new Color( 0.5019608f , 0.5019608f , 0.5019608f ) ;

		/// <summary>
		/// ゴールドチケット所持数最大値.
		/// </summary>
		public static readonly int GOLD_TICKET_LIMIT_MAX = 999 ;

		/// <summary>
		/// ゴールドチケット所持数オーバーした場合の文字列.
		/// </summary>
		public static readonly string GOLD_TICKET_LIMIT_OVER = "999+" ;

		/// <summary>
		/// カードの各タップタイム.
		/// </summary>
		public static readonly float CARD_SINGLE_TAP_TIME = 0.3f ;
		/// <summary>
		/// The double-tap window equals the single-tap time, so both use the same 0.3-second
		/// threshold.
		/// </summary>
		public static readonly float CARD_DOUBLE_TAP_TIME = 0.3f ;
		public static readonly float CARD_LONG_TAP_TIME = 1.0f ;

		
		/// <summary>
		///  共通メッセージ群.
		/// </summary>
		#region DIALOG_MESSAGE
		/// <summary>
		/// タイトル「エラー」
		/// </summary>
		public static readonly string TITLE_ERROR = "エラー" ;
		//------------------------------------------
		/// <summary>
		/// デッキ名変更時の確認ダイアログタイトル.
		/// </summary>
		public static readonly string TITLE_CONFIRM_EDIT_DECK_NAME = "デッキ名変更" ;
		/// <summary>
		/// デッキ名変更時の確認ダイアログテキスト.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_EDIT_DECK_NAME = "デッキ名を変更します\nよろしいですか？" ;
		/// <summary>
		/// デッキ名エディット時ダイアログ表記 
		/// </summary>
		public static readonly string MESSAGE_EDIT_DECK_NAME = "デッキ名を入力してください。\n(最大12文字) " ;
		//------------------------------------------
		/// <summary>
		/// デッキ削除確認ダイアログタイトル.
		/// </summary>
		public static readonly string TITLE_CONFIRM_DELETE_DECK = "デッキ削除" ;
		/// <summary>
		/// デッキ削除確認ダイアログテキスト.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_DELETE_DECK = "このデッキを削除します。\nよろしいですか？" ;
		/// <summary>
		/// デッキ削除確認ダイアログテキスト.
		/// </summary>
		public static readonly string MESSAGE_DELETE_DECK = "デッキを削除しますか？" ;
		//------------------------------------------
		/// <summary>
		/// デッキ新規作成保存確認ダイアログタイトル.
		/// </summary>
		public static readonly string TITLE_CONFIRM_SAVE_NEW_DECK = "デッキの保存" ;
		//------------------------------------------
		/// <summary>
		/// 保存せずに戻るダイアログタイトル.
		/// </summary>
		public static readonly string TITLE_CONFIRM_BACK_SCENE = "デッキ未保存の確認" ;
		/// <summary>
		/// 保存タイトルダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_DECK_OVERWRITE = "デッキの上書きを行いますか？" ;
		/// <summary>
		/// 保存せずに戻るダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_BACK_SCENE = "デッキ情報が変更されています。\n保存せずにデッキ選択に戻りますか？" ;
		//------------------------------------------
		/// <summary>
		/// 新規デッキ作成保存ダイアログ
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_DECK_CREATE = "デッキの作成を行いますか？" ;
		//------------------------------------------
		/// <summary>
		/// カード新規作成保存ダイアログ
		/// </summary>
		public static readonly string TITLE_CONFIRM_CARD_CREATE = "カード作成確認" ;
		/// <summary>
		/// カード新規作成保存ダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_CARD_CREATE = "カードの作成を行いますか？" ;
		//------------------------------------------
		/// <summary>
		/// カード分解確認ダイアログ
		/// </summary>
		public static readonly string TITLE_CONFIRM_CARD_DESASSEMBLY = "カード分解確認" ;
		/// <summary>
		/// カード分解確認ダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_CARD_DESASSEMBLY = "カードの分解を行いますか？" ;
		//------------------------------------------
		/// <summary>
		/// カードのゴールド化確認ダイアログ
		/// </summary>
		public static readonly string TITLE_CONFIRM_CARD_TO_GOLD = "ゴールドフレームへの変更" ;
		public static readonly string MESSAGE_ERROR_CARD_TO_GOLD = "ゴールドフレームチケットが足りません。" ;
		public static readonly string MESSAGE_ERROR_INVALID_CREATE_COUNT = "指定の枚数で作成・分解が行えません。" ;
		//------------------------------------------
		/// <summary>
		/// デッキコピーダイアログ.
		/// </summary>
		public static readonly string TITLE_CONFIRM_COPY_DECK = "デッキのコピー" ;
		/// <summary>
		/// デッキコピーダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_COPY_DECK = "デッキをコピーしました。" ;
		//------------------------------------------
		/// <summary>
		/// デッキ上書きダイアログ.
		/// </summary>
		public static readonly string TITLE_CONFIRM_SAVE_OVERWRITE_DECK = "デッキの上書き" ;
		/// <summary>
		/// デッキ上書きダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_DECK_PASTE = "コピーしたデッキで上書きを行いますか？" ;
		/// <summary>
		/// デッキ上書きエラーダイアログ表記.
		/// </summary>
		public static readonly string MESSAGE_ERROR_DECK_PASTE_NO_COPY = "コピーされたデッキ情報がありません。" ;
		//------------------------------------------
		/// <summary>
		/// デッキのクリアダイアログ.
		/// </summary>
		public static readonly string TITLE_CONFIRM_CLEAR_DECK = "デッキのクリア" ;
		/// <summary>
		/// デッキのクリアダイアログ表記
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_CLEAR_DECK = "カードを外し、デッキを０枚にします。\nよろしいですか？" ;	
		//------------------------------------------
		/// <summary>
		/// デッキ編集に移動ダイアログ.
		/// </summary>
		public static readonly string TITLE_CONFIRM_JUMP_TO_DECKEDIT = "デッキ編集" ;
		/// <summary>
		/// デッキ編集に移動ダイアログ.
		/// </summary>
		public static readonly string MESSAGE_CONFIRM_JUMP_TO_DECKEDIT = "デッキ編集に移動しますか？" ;

		#endregion
		

		#region SAVE_KEY
		/// <summary>
		/// 初回起動時の初期化が行われているか判定.
		/// </summary>
		public static readonly string KEY_IS_FIRST_PLAY_INITIALIZED = "key_is_first_play_initialized" ;
		/// <summary>
		/// 初回に選択したデッキを記録.
		/// </summary>
		public static readonly string KEY_IS_FIRST_DECK_SELECTED = "key_is_first_deck_selected" ;
		/// <summary>
		/// デッキユーザーデータ保存.
		/// /ユーザーID/Savedb/
		/// </summary>
		public static readonly string KEY_SAVE_DECK_USER_DATA = "key_save_deck_user_data" ; // Saved.
		/// <summary>
		/// デッキ一覧リスト保存 (DeckList)
		/// /ユーザーID/Savedb/
		/// </summary>
		public static readonly string KEY_SAVE_DECK_LIST = "key_save_deck_list" ; // Saved.
		/// <summary>
		/// 所持カードリスト保存（DeckEdit）
		/// /ユーザーID/Savedb/
		/// </summary>
		public static readonly string KEY_SAVE_POSSESSION = "key_save_possession" ; // Saved.
		/// <summary>
		/// デッキ一覧リスト保存 (DeckEdit)
		/// /ユーザーID/Savedb/
		/// </summary>
		public static readonly string KEY_SAVE_DECK = "key_save_deck" ; // Saved.
		
		/// <summary>
		/// デッキ編集呼び出し先遷移画面タイプ呼出キー.
		/// </summary>
		public static readonly string KEY_CALL_SCENE_TYPE = "key_call_scene_type" ;
		/// <summary>
		///  デッキ編集に渡すパラメータキー デッキのIDを取得する.
		/// </summary>
		public static readonly string KEY_LOAD_DECK_ID = "key_load_deck_id" ;
		/// <summary>
		/// デッキ編集に渡すパラメータキー デッキ編集カードIDを取得する.
		/// </summary>
		public static readonly string KEY_LOAD_CARD_ID = "key_load_card_id" ;
		/// <summary>
		/// 自分のデッキかどうかのキー.
		/// </summary>
		public static readonly string KEY_IS_OWN_DECK = "key_is_own_deck" ;

		
		/// <summary>
		///  デッキ一覧実施済み管理キー.
		/// </summary>
		public static readonly string KEY_IS_COMPLETE_DECKLIST = "DeckListComplete" ;
		/// <summary>
		/// Second-stage completion flag; it is the only key IsDeckEditTutorialEnd checks, and it
		/// must be stored as the int 1.
		/// </summary>
		public static readonly string KEY_IS_COMPLETE_DECKLIST_2 = "DeckListComplete_2" ;
		/// <summary>
		///  デッキ編集実施済み管理キー.
		/// </summary>
		public static readonly string KEY_IS_COMPLETE_DECKEDIT = "DeckEditComplete" ;
		#endregion
		

		#region FILE_PATH
		/// <summary>
		/// デッキ一覧データTSVファイル.
		/// </summary>
		public static readonly string KEY_TABLE_NAME_DECKLIST = "DeckEdit/DeckList" ;
		/// <summary>
		/// デッキ一覧データTSVファイル(デッキ編集プレイ中).
		/// </summary>
		public static readonly string KEY_TABLE_NAME_DECKLIST_PLAYING_DECKEDIT = "DeckEdit/DeckList_PlayingDeckEdit" ;
		/// <summary>
		/// デッキ一覧データ（チュートリアル2回目）TSVファイル.
		/// </summary>
		public static readonly string KEY_TABLE_NAME_DECKLIST_2 = "DeckEdit/DeckList_2" ;
		/// <summary>
		/// デッキ編集データTSVファイル.
		/// </summary>
		public static readonly string KEY_TABLE_NAME_DECKEDIT = "DeckEdit/DeckEdit" ;
		#endregion
		

		#region SCENE_NAME
		/// <summary>
		/// トップメニュー.
		/// </summary>
		public static readonly string SCENE_NAME_TOP_SCENE = "TopMenu" ;
		/// <summary>
		///  デッキ一覧.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_LIST = "DeckList" ;
		/// <summary>
		///  デッキ編集ルートシーン.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_EDIT_ROOT = "DeckEditRoot" ;
		/// <summary>
		///  デッキ編集画面.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_EDIT = "DeckEdit" ;
		/// <summary>
		///  デッキビューワ.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_VIEWER = "DeckViewer" ;
		/// <summary>
		/// エージェントを手札のカードに変化させるシーン
		/// </summary>
		public static readonly string SCENE_NAME_AGENT_CUSTOMIZE = "DeckAgentCustomize";

		/// <summary>
		///  デッキ編集カード個別編集画面.
		/// </summary>
		public static readonly string SCENE_NAME_CARD_DETAIL = "DeckCardDetail" ;
		/// <summary>
		/// デッキ分析.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_ANALYZE = "DeckAnalyze" ;
		/// <summary>
		/// デッキフィルター.
		/// </summary>
		public static readonly string SCENE_NAME_DECK_FILTER = "DeckFilter" ;

		#endregion
		

		#region PATH
		/// <summary>
		/// 所持カード一覧アトラステクスチャ 0.
		/// </summary>
		public static readonly string PATH_TEX_DECK_EDIT_COMMON_UI_02 = "Textures/DeckEdit/UI/atlas_commonUI_02/atlas_commonUI_02" ;
		/// <summary>
		/// ウィンドウ系アトラステクスチャ 2.
		/// </summary>
		public static readonly string PATH_TEX_DECK_EDIT_COMMON_UI_04 = "Textures/DeckEdit/UI/atlas_commonUI_04/atlas_commonUI_04" ;
		/// <summary>
		/// ウィンドウ系アトラステクスチャ 3.
		/// </summary>
		public static readonly string PATH_TEX_DECK_EDIT_COMMON_UI_05 = "Textures/DeckEdit/UI/atlas_commonUI_05/atlas_commonUI_05" ;
		/// <summary>
		/// デッキ編集メイン画面系アトラステクスチャ 0.
		/// </summary>
		public static readonly string PATH_TEX_DECK_EDIT_UI_00 = "Textures/DeckEdit/UI/userROM/atlas_DeckEditUI_00/atlas_DeckEditUI_00" ;
		/// <summary>
		/// デッキ編集みそに画面アトラステクスチャ 1.
		/// </summary>
		public static readonly string PATH_TEX_DECK_EDIT_UI_01 = "Textures/DeckEdit/UI/userROM/atlas_deckEditUI_01/atlas_deckEditUI_01" ;

		#endregion

		/// <summary>
		/// デッキ編集カード画面表記タイプ
		/// </summary>
		public enum CARD_DISPLAY_STATUS
		{
			NORMAL,  // 通常カード.
			FOIL , // フォイルカード.
			NORMAL_MONO, // 通常カード専用単色枠.
			FOIL_MONO,  // フォイルカード専用単色枠.
			NONE,   // 非表示.
		} ;
		
		/// <summary>
		/// デッキタイプ.
		/// </summary>
		public enum DECK_TYPE
		{
			NORMAL = 0 , // 通常.
			EVENT = 1 , // イベント.

			/// <summary>
			/// DUMMY is 99, kept apart from the real deck types so new types can take 2 and up
			/// without clashing.
			/// </summary>
			DUMMY = 99,
		} ;

		/// <summary>
		/// デッキ編集の呼び出し元シーンタイプ.
		/// </summary>
		public enum CALL_SCENE_TYPE
		{
			/// <summary>
			/// 通常の呼び出し元がデッキ一覧のもの
			/// </summary>
			NORMAL = 0,
			/// <summary>
			/// Set when deck edit is entered only to view a deck.
			/// </summary>
			DECK_VIEWER_ONLY = 1,
		}
			
		/// <summary>
		/// デッキのRank.
		/// </summary>
		public enum DeckRank
		{
			/// <summary>
			/// Dummy takes value 0, so E is 1 and S is 6. NUM is 7 and counts Dummy too.
			/// </summary>
			Dummy,
			E,
			D,
			C,
			B,
			A,
			S,
			/// <summary>
			/// NUM stays last so it keeps counting the members.
			/// </summary>
			NUM,
		} ;

		/// <summary>
		/// カード属性に応じて、色を返します。
		/// CardHelper.GetCardElementColorと同様の処理。
		/// </summary>
		/// <returns>The card element color.</returns>
		/// <param name="element">Element.</param>
		public static Color GetCardElementColor( CardColor element )
		{

			Color elementColor = new Color();
			// The values are written on a 0–255 scale and divided by 255 below. The list index is
			// the CardColor value, so the order must match that enum.
			List<Color> elementColorList = new List<Color>() { 
				new Color(0f,0f,0f),
				new Color(254f,34f,36f),
				new Color(255f,205f,22f),
				new Color(36f,171f,254f),
				new Color(42f,245f,100f),
				new Color(255f,255f,255f)
			};
			
			//昔(v1.5)の白属性は「無色」の意味だったが、サーバー側(v1.6時点)の無色は）「0: Color_None」。
			//視認性のために「白属性カードは白色」で表示しています。
			if ( (int)element >= elementColorList.Count )
			{
				elementColor = new Color(255f,255f,255f);
			}else{
				elementColor = elementColorList[ (int)element ];
			}
			
			// Alpha is not divided, so the colour stays fully opaque: a default Color has alpha 0,
			// but each list entry gets alpha 1 from the three-value constructor.
			elementColor.r /= 255f;
			elementColor.g /= 255f;
			elementColor.b /= 255f;

			return elementColor;
		}
	}
}
