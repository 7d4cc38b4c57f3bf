/*
 * Read-only card definition: id and back number, release and discharge versions, category, color,
 * race, rarity, cost, texture names, limit count, number range, break RP, battle points and
 * ability entries, plus a name and texts that vary by language.
 */
using Alralin.Modules.StaticData.Types;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// Card のインターフェース定義
	/// </summary>
	public interface ICard {
		int		CardId { get; }                         // カードID（vercard.csvのid）
		int		CardNum { get; }						// カード背番号
		CardVersion ReleaseVer { get; }                 // リリースバージョン
		CardDischargeVersion DischargeVer { get; }      // 廃止バージョン
		CardCategory Category { get; }                  // カテゴリ
		CardColor Color { get; }						// 属性/カラー
		CardRace Race { get; }                          // 種族
		CardRarity Rarity { get; }						// レアリティ
		int Cost { get; }								// コスト
		string DataId { get; }                          // カードキャラクターデータID
		string TextureFileName { get; }                 // カード画像
		string ArtChangeTexture { get; }                // ディフォルトチャンジ画像
		int LimitNum { get; }                           // 制限枚数
		int MinCardNum { get; }                         // カード背番の下限
		/// <summary>
		/// Upper end of the card number range whose lower end is MinCardNum.
		/// </summary>
		int MaxCardNum { get; }
		int BreakRP { get; }                            // 破棄時のRP
		int DOB						{ get; }

		ReadOnlyCollection<int> BattlePoint { get; }    // バトルポイント

		ReadOnlyCollection<string> Abilities { get; }   // 持ち能力

		// 言語により異なるデータ群
		string Name { get; }							// カード名
		string Text { get; }							// カードテキスト
		string TextFlavor { get; }						// カードフレーバーテキスト

		/// <summary>
		/// Release time as a long value, separate from ReleaseVer.
		/// </summary>
		long ReleasedAt { get; }
	}
}
