using Alralin.Modules.StaticData.Types;
using System.Collections.ObjectModel;

namespace Alralin.Modules.Data.interfaces {
	/// <summary>
	/// Joker(Card) のインターフェース定義
	/// </summary>
	public interface IJoker {
		int JokerId { get; }						// ジョーカーID
		int CustomId { get; }                       // カスタムID
		int Cost { get; }							// コスト
		CardColor Color { get; }					// 属性/カラー
		int AbilityId { get; }						// 切り札効果ID
		/// <summary>
		/// These gauge values together control how the joker gauge fills over time and when damage
		/// is taken.
		/// </summary>
		float GaugeUpMaxVal { get; }				// ゲージ溜まる最大値
		float GaugeUpInterval { get; }				// ゲージ溜まるインターバル
		float GaugeUpMaxTime { get; }				// ゲージ溜まる最大時間
		float GaugeUpFixVal { get; }				// 固定ゲージ増加値
		float GaugeUpLifeDmgVal { get; }			// ダメージ時のゲージ増加値			
		string CardTexture { get; }					// カードテクスチャ
		string Afb { get; }
		string Script { get; }						// カード効果スクリプト
		string Voice { get; }						// 音声
		int AchievementVal1 { get; }				// 達成度条件１	
		int AchievementVal2 { get; }				// 達成度条件２	
		int Rp { get; }

		/// <summary>
		/// Holds one rate per level, indexed by level.
		/// </summary>
		ReadOnlyCollection<float> GaugeUpLvRate { get; }  // レベル毎のゲージ増加倍率

		/// <summary>
		/// Holds one threshold per level.
		/// </summary>
		ReadOnlyCollection<int> LvUpExperiencePoint { get; }      // レベルアップに必要なポイント

		// 言語により異なるデータ群
		string Name { get; }						// カード名
		string BattleText { get; }					// バトルテキスト
		string CustomText { get; }					// カスタムテキスト
		string CharaEffectText { get; }				// キャラ効果テキスト
		string AchievementText1 { get; }			// 達成度テキスト１
	}


	/// <summary>
	/// JokerRanking のインターフェース定義
	/// </summary>
	public interface IJokerRanking {
		/// <summary>
		/// JokerId and CustomId together pick out which joker variant is ranked.
		/// </summary>
		int JokerId { get; }			// ジョーカーID
		int CustomId { get; }           // カスタムID
		int Jop { get; }
		int Point { get; }				// 現在ポイント数
		int RankPos { get; }			// ランキング順位
		Data.Enums.RankingStatus Status { get; }   //ランキング順位の増減
	}
}
