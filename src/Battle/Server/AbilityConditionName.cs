/*
 * Maps each condition value to a fixed display label purely by position in one static string
 * table. GetString casts the condition to its integer value and uses that directly as an array
 * index, so the order of the table is the whole mapping: entry N must be the label for value N.
 * Each label starts with its number right-aligned in three characters, then the condition text in
 * 【】 brackets, so printed lists of labels line up.
 */
#region man_Ability_EditStart

#endregion man_Ability_EditStart

namespace Battle.Server
{
	namespace Ability
	{
		/// <summary>
		/// Keeps the table as a protected static array, so derived classes can read it directly
		/// while other code goes through GetString. The table has 140 entries, numbered 0 to 139. A
		/// new condition needs its label appended at the matching position; inserting a label in
		/// the middle would shift every later label onto the wrong value.
		/// </summary>
		public class AbilityConditionName
		{
			/// <summary>
			/// Ability_Conditionと対応していること
			/// </summary>
			static protected string[] Condition_Name = new string[]
			{
				"  0【発動しない】"                                               , // None
				"  1【無条件】"                                                    , // AlwaysTrue
				"  2【自身の召喚時】"                                              , // Summon
				"  3【自身の進化時】"                                              , // Evolution
				"  4【自身の攻撃時】"                                              , // Attack
				"  5【自身の迎撃時】"                                              , // Block
				"  6【自身の戦闘時(行動権有り)】"                                  , // Battle
				"  7【自身の戦闘時（行動権不問）】"                                , // Battle_not_turn
				"  8【自身が戦闘勝利】"                                            , // Battle_win
				"  9【自身のダイレクトアタック】"                                  , // DirectAttack
				" 10【自身のレベルがX】"                                           , // Card_level
				" 11【自身が最大レベル】"                                          , // Card_level_max
				" 12【自身のオーバークロック】"                                    , // Card_rest
				" 13【自身のコマンド入力時】"                                      , // Input
				" 14【自身が行動済み】"                                            , // Card_rest
				" 15【自身の死亡時】"                                              , // Dead
				" 16【自分以外の死亡時】"                                          , // Card_another_dead
				" 17【自身以外のユニットが居る】"                                  , // Card_another_one
				" 18【自分のターン】"                                              , // Player_turn_start
				" 19【自ユニットの召喚時】"                                        , // Player_summon
				" 20【自ユニットの進化時】"                                        , // Player_evolution
				" 21【自ユニットの攻撃時】"                                        , // Player_attack
				" 22【自ユニットの迎撃時】"                                        , // Player_block
				" 23【自ユニットの戦闘時】"                                        , // Player_battle
				" 24【自ユニットの戦闘勝利時】"                                    , // Player_battle_win
				" 25【自ユニットのダイレクトアタック】"                            , // Player_attack_player
				" 26【自ユニットの死亡時】"                                        , // Player_dead
				" 27【攻撃している自ユニットがX属性】"                            , // Player_unit_battle_me_penalty
				" 28【戦闘参加した自ユニットがX属性】"                            , // Player_unit_battle_enemy_penalty
				" 29【オーバーキルした】"                                          , // Player_overkill
				" 30【自フィールドにユニットがX体以上居る】"                      , // Player_Field_num1
				" 31【自フィールドにBPX以下のユニットがいる】"                     , // Player_Field_num5
				" 32【自フィールドにBPX以上のユニットがいる】"                     , // Player_Field_num6
				" 33【自フィールドにXコスト以下のユニットがいる】"                 , // Player_Field_num7
				" 34【自フィールドにXコスト以上のユニットがいる】"                 , // Player_Field_num8
				" 35【赤属性ユニットがX体以上いる】"                               , // Player_Field_colors_Red
				" 36【黄属性ユニットがX体以上いる】"                               , // Player_Field_colors_Yellow
				" 37【青属性ユニットがX体以上いる】"                               , // Player_Field_colors_Blue
				" 38【緑属性ユニットがX体以上いる】"                               , // Player_Field_colors_Green
				" 39【自フィールドに行動済みユニットがいる】"                      , // Player_Field_num11
				" 40【自フィールドにX属性の行動済みユニットがいる】"               , // Player_Field_colors_num
				" 41【自デッキにユニットまたは進化カードがある】"                  , // Player_Field_num5
				" 42【自分の手札がX枚以上】"                                       , // Player_hand
				" 43【自分の手札がX枚以下】"                                       , // Player_hand_less
				" 44【自分の捨て札がX枚以上ある】"                                 , // Player_complete_zone
				" 45【自プレイヤーのライフがX以下】"                               , // Player_life
				" 46【相手より残りライフが低い】"                                  , // Opponent_life
				" 47【相手のターン】"                                              , // Player_turn_end
				" 48【相手の場の召喚時】"                                          , // Opponent_summon
				" 49【相手の場の進化時】"                                          , // Opponent_evolution
				" 50【ダイレクトアタックされている】"                              , // DirectAttacked
				" 51【相手フィールドにユニットがX体以上居る】"                     , // Opponent_Field_num1
				" 52【相手フィールドに行動権があるユニットがX体以上いる】"         , // Opponent_Field_num2
				" 53【相手フィールドに行動済みユニットが居る】"                    , // Opponent_Field_num3
				" 54【相手フィールドにBPX以下のユニットがいる】"                   , // Opponent_Field_num5
				" 55【相手フィールドにBPX以上のユニットがいる】"                   , // Opponent_Field_num6
				" 56【相手フィールドにコストX以下のユニットがいる】"               , // Opponent_Field_num7
				" 57【相手フィールドにコストX以上のユニットがいる】"               , // Opponent_Field_num8
				" 58【相手フィールドにレベルX以下のユニットがいる】"               , // Opponent_Field_num9
				" 59【相手フィールドにレベルX以上のユニットがいる】"               , // Opponent_Field_num10
				" 60【相手プレイヤーの手札がX枚以上】"                             , // Opponent_hand
				" 61【相手準備ゾーンにカードがある】"                              , // Opponent_complete_zone
				" 62【戦闘相手がユニット】"                                        , // Battle_target_unit
				" 63【戦闘相手よりBPが低い】"                                      , // Battle_Render
				" 64【トリガーがBPX以下】"                                         , // Trigger_num2
				" 65【トリガーがBPX以上】"                                         , // Trigger_num1
				" 66【トリガーがX属性】"                                           , // Trigger_ColorsX
				" 67【X%の確率】"                                                  , // Random
				" 68【相打ち】"                                                    , // Battle_Both_end
				" 69【コストX以上の相手を撃破している】"                          , // Battle_attack_BattleCost
				" 70【このターン初能力発動】"                                      , // Player_Turn_Ability_Val
				" 71【ターン中ダメージを受けていない】"                           , // Not_Turn_Damage
				" 72【防御側のライフダメージがX以上】"                             , // Battle_attack_BattleCost
				" 73【全体フィールドでユニットがX体以上居る】"                     , // Player_Field_num13
				" 74【X種族のユニットが自分フィールドにY体以上いる】"              , // Player_Field_SpeciesTypeX
				" 75【Xプレイヤーが発動した効果がYの場合】"                       , // Invoked_Ability_Val_Effect_From_Player
				" 76【Xプレイヤーが発動した効果の対象がYプレイヤーだった場合】"   , // Invoked_Ability_Val_Effect_To_Player
				" 77【発動要因がXプレイヤーユニットでY種族】"                     , // Invoked_Unit_To_Player_SpeciesY
				" 78【発動要因がXプレイヤーユニットでY属性】"                     , // Invoked_Unit_To_Player_AttributeY
				" 79【ユニット登場時】"                                            , // Card_View
				" 80【Xプレイヤーの手札がY枚以下】"                               , // Player_Move_HandY
				" 81【戦闘相手のレベルがXYの場合】"                               , // Battle_Target_Level
				" 82【発動要因が効果を持たないユニット】"                         , // Invoked_Unit_No_Ability
				" 83【戦闘中のXプレイヤーのユニットが効果を持たないユニット】"    , // Battle_Unit_No_Ability_Player_X
				" 84【Xフィールド上にレベルがY以下のユニットがいる】"             , // Player_X_Field_Level_under
				" 85【Xフィールド上にレベルがY以上のユニットがいる】"             , // Player_X_Field_Level_over
				" 86【発動要因がXプレイヤーのユニット】"                          , // Invoked_Unit_To_Player_X
				" 87【Xフィールド上にユニットがY体以下】"                         , // Player_X_unit_Y_break
				" 88【どちらかのプレイヤーの手札がX枚以上】"                      , // Player_Hand_X
				" 89【どちらかのプレイヤーの準備ゾーンがX枚以上】"                , // Player_Complete_zone_X
				" 90【戦闘中のXプレイヤーのユニットがY種族】"                     , // Player_Battle_X_SpeciesY
				" 91【自身のアビリティXが原因で死亡した】"                        , // AbilityX_dead
				" 92【Xプレイヤーの手札と準備ゾーンが合わせてY枚以上】"           , // Player_Hand_Comp_All_num_over
				" 93【自プレイヤーの発動した効果XがYプレイヤーに対して適用された場合】",//Player_Ability_X_Player_Y_Execute
				" 94【発動要因がXプレイヤーユニットでY種族以外】"                 , // Player_Ability_Unit_Species_Y_hazure
				" 95【戦闘によってXプレイヤーのユニットが破壊された時】"          , // Player_Battle_Dead
				" 96【Xプレイヤーの準備ゾーンが合わせてY枚以上】"                 , // Player_Comp_All_num_over
				" 97【自身のレベルがXY】"                                          , // Card_Level_val
				" 98【XプレイヤーのライフがY以下】"                                , // Player_Life_X_under
				" 99【XプレイヤーのライフがY以上】"                                , // Player_Life_X_over
				"100【Xプレイヤーの準備ゾーンが合わせてY枚以下】"                 , // Player_Comp_All_num_under
				"101【発動要因のレベルがXY】"                                      , // Player_Invoked_Unit_Level
				"102【Xユニットの行動権がY】"                                      , // Player_X_unit_Move_Y
				"103【相手フィールドにレベルX以下のユニットがY体以上いる】"        , // Player_X_unit_Level_Hozon
				"104【相手フィールドにレベルX以上のユニットがY体以上いる】"        , // Player_X_unit_Level_Hozon_Up
				"105【自身がX状態の場合】"                                         , // Buff_Penalty_X
				"106【自身がX状態でない場合】"                                     , // Buff_Penalty_X_Hazure
				"107【自ユニット数よりも相手ユニット数がX体以上多いとき】"        , // Player_Unit_Num_Hikaku
				"108【効果XがYプレイヤーに適用されたとき】"                       , // Ability_LR_Excute
				"109【相手プレイヤーの発動した効果XがYプレイヤーに適用されたとき】", // Opponent_Ability_LR_Excute
				"110【XプレイヤーのYカテゴリーのカード効果が適用されたとき】"     , // Player_Category_X_Ability_Excute
				"111【Xフィールドに行動済みユニットがY体以上いるとき】"           , // Player_X_complete_unit_num_over
				"112【戦闘相手とBPが同じだったとき】"                             , // Battle_Target_Equal_BP
				"113【Xプレイヤーの発動したダメージ効果がYプレイヤーに適用されたとき】", //Player_Damage_X_Player_Y_Execute
				"114【自フィールドに種族XとYが合わせてZ体以上いる】"              , // Player_Field_SpeciesX_SpeciesY_num
				"115【相手フィールドに種族XとYが合わせてZ体以上いる】"            , // Opponent_Field_SpeciesX_SpeciesY_num
				"116【XプレイヤーのCPがYZ】"                                       , // Player_X_Cp_Val
				"117【自フィールドに自身以外にコストXYの色の違うユニットがZ体いる】"  , // Player_Field_X_Cost_another_one
				"118【Xフィールドに四聖獣がそろっている】"                        , // Player_X_Field_Holy_Beast
				"119【発動要因のコストがXY】"                                      , // Invoked_Unit_Cost_val
				"120【相手フィールドにレベルX以上のユニットがYZ】"                , // Player_X_field_Level_over_YZ
				"121【効果による自身の召喚時】"                                    , // Own_unit_Summoned_by_EffectX
				"122【現在のラウンドが偶数/奇数】"                                 , // Now_Round_Even_or_Odd
				"123【現在のラウンドがXY】"                                        , // Now_Round_val
				"124【戦闘相手のBPがXY】"                                          , // Player_battle_targets_BP_val
				"125【発動要因のBPがXY】"                                          , // Player_invoked_unit_BP_val
				"126【戦闘相手のコストが自分側と比べてX】"                        , // Player_battle_targets_Cost_BP_XX
				"127【XフィールドのY種族ではないユニットはZ体以下】"              , // Player_field_X_Species_Y_Hazure_Z_val
				"128【Xフィールドの属性の数がY種類以上】"                         , // Player_field_types_num_over
				"129【Xプレイヤーの捨て札にY属性のカードがZ枚以上ある】"          , // Player_complete_zone_Colors_Y_num
				"130【戦闘相手のコストがXY】"                                      , // Player_battle_targets_Cost_Val
				"131【Xプレイヤーの発動した効果YがZフィールドユニットに適用されたとき】" , // Player_Ability_Y_Z_Execute
				"132【Xフィールドに発動要因と同様の種族がY体いるとき】"          , // Player_field_Species_num
				"133【Xプレイヤーの特殊召喚時】"                                  , // Player_Sp_Summon
				"134【Xプレイヤーの手札がY以上Z以下のとき】"                      , // Player_Hand_val
				"135【Xプレイヤーの捨て札にYカテゴリーのカードがZ枚以上ある】"    , // Player_complete_Category_Y_num
				"136【自フィールドにX種族のユニットがYZ】"                        , // Player_Field_SpeciesX_val
				"137【自プレイヤーのX属性Y種族ユニットがアタックした時】"         , // Player_Unit_Color_X_Species_Y_Attack
				"138【相手プレイヤーよりライフがXY】"                              , // Player_Life_Hikaku
				"139【Xプレイヤーの捨て山にY種族が存在するとき】"                   // Player_Village_Y_num
			};

			/// <summary>
			/// Returns the label with no lookup beyond the array index. For example, a condition
			/// whose integer value is 5 returns "  5【自身の迎撃時】", and value 100 returns the entry
			/// starting with "100". A value below 0 or above 139 has no entry, so the index throws
			/// IndexOutOfRangeException instead of returning a default.
			/// </summary>
			public static string GetString(Ability_Condition type)
			{
				// The cast takes the enum's underlying integer, so the result depends on the
				// numeric values of Ability_Condition and not on member names; renumbering the
				// enum without reordering the table returns other labels.
				return Condition_Name[(int)type];
			}
		}
	}
}
