/*
 * Shared constants for pack opening: count limits, bonus gauge sizes, effect delays, PlayerPrefs
 * keys for tutorial progress, sequence table names, resource paths with format placeholders, and
 * animation state names.
 */
using UnityEngine;

namespace PackOpen
{
	/// <summary>
	/// The values are static readonly rather than const, so they are read at run time and are not
	/// baked into code that uses them.
	/// </summary>
	public class PackOpenDefine
	{
		public static readonly int INTERNAL_COUNT_MAX = 8; // 内部で扱うパック開封数の最大値.

		/// <summary>
		/// Counts above this value are shown as the cap followed by a plus sign in
		/// PackOpenUtility's text helpers.
		/// </summary>
		public static readonly int POSSESSION_COUNT_DISP_MAX = 999; // パックの所持数表示の最大値.
		public static readonly int OPEN_COUNT_MAX = 100; // パックを開けられる最大数.

		public static readonly int[] NOTICE_SPIN_COUNT = new int[]{1, 2, 3}; // クダンされる回転数パターン
		/// <summary>
		/// PackOpenStoneGauge wraps its count to zero and marks itself collected once StoneNum
		/// reaches this value. It also loops over this many locators, so its locator list needs at
		/// least this many entries.
		/// </summary>
		public static readonly int BONUS_GAUGE_STONE_MAX = 10; // ボーナスゲージの最大値(回収可能数)
		public static readonly int PACK_INTERNAL_STONE_MAX = 3; // 1パック内で増加する獲得石数
		public static readonly int CARD_INTERNAL_STONE_MAX = 2; // カード1枚で増加する獲得石数

		public static readonly float INTERVAL_START_EFFECT = 0.6f; //誘発演出開始時のウエイト[s]
		public static readonly float INTERVAL_AFTER_NONE = 0.4f; //個体演出終了 - なしパターン
		public static readonly float INTERVAL_AFTER_ACTIS = 1.0f; //個体演出終了 - アクティスパターン
		public static readonly float INTERVAL_AFTER_MANEKI = 1.0f; //個体演出終了 - マネキパターン
		public static readonly float INTERVAL_BEFORE_SPIN = 0.4f; //着弾音直後から共通パックスピン開始までのディレイ
		public static readonly float INTERVAL_ARIAN_START = 0.2f; //誘発演出（アリアンパターン）開始時のディレイ
		public static readonly float INTERVAL_AFTER_EFFECT = 1.0f; //誘発演出終了 - 共通

		public static readonly float STONE_MOVE_TIME = 0.5f; // ボーナスゲージの石が飛んでいく移動時間.

		// 開始時チュートリアル完了フラグのKey
		public static readonly string KEY_IS_COMPLETE_OPEN_START = "PackOpenComplete_Start";
		// 開封後チュートリアル完了フラグのKey
		public static readonly string KEY_IS_COMPLETE_OPEN_AFTER = "PackOpenComplete_After";
		// シーケンスのテーブル名(開始時)
		public static readonly string KEY_TABLE_NAME_OPEN_START = "PackOpen/PackOpen_Start";
		// シーケンスのテーブル名(開封後)
		public static readonly string KEY_TABLE_NAME_OPEN_AFTER = "PackOpen/PackOpen_After";

		// パック開封用アトラスのパス
		public static readonly string TEXTURE_ATLAS_PATH_PACKOPEN = "Textures/PackOpen/atlas_card_00/atlas_card_00";
		// レアリティに応じたスプライト名
		public static readonly string SPRITE_NAME_RARITY = "r_{0}";

		// カード本体の名前からスプライトを取得するために使用する名前
		public static readonly string TEXTURE_NAME_BASE = "agent_{0}";

		// 遅延ロード用テクスチャのパス
		public static readonly string PATH_TEX_CARD_TEXTURE = "Textures/Cards/";

		//アニメーション名
		public static readonly string[] ANIM_NAME_LIST =
		{
			"packopen_window_in",
			"packopen_window_out",
			"packopen_pack_in",
			"packopen_pack_out",
			"packopen_card_change_in",
			"packopen_card_change_out",
		};

		public static readonly string[] ANIM_NAME_CARD =
		{
			"card_open_normal_in",
			"card_open_normal_out",
			"card_open_rare_out",
		};

		//スピン誘発アニメーション名
		public static readonly string[] ANIM_NAME_SPIN_OMEN =
		{
			"card_open_omen_rare_01",
			"card_open_omen_rare_02",
			"card_open_omen_rare_03",
		};
	}
}
