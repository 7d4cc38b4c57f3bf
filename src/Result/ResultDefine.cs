using UnityEngine;

namespace Result
{
    /// <summary>
    /// リザルト情報
    /// </summary>
    public class ResultDefine
    {
        /// <summary>
        /// スコア最大値 思考時間
        /// </summary>
        public static readonly int MAX_SCORE_THINKING_TIME = 2000;

        /// <summary>
        /// スコア最大値 ユニット対戦力
        /// </summary>
        public static readonly int MAX_SCORE_UNIT_BATTLE = 2000;

        /// <summary>
        /// スコア最大値 残LP優位性
        /// </summary>
        public static readonly int MAX_SCORE_LIFE_ADVANTAGE = 2000;

        /// <summary>
        /// スコア最大値 アビリティコンボ
        /// </summary>
        public static readonly int MAX_SCORE_ABILITY_COMBO = 2000;

        /// <summary>
        /// スコア最大値 ジョーカー活用技・オーバークロック
        /// </summary>
        public static readonly int MAX_SCORE_JOKER_AND_OVERCLOCK = 2000;

        /// <summary>
        /// スコア最大値 合計スコア
        /// </summary>
        public static readonly int MAX_SCORE_TOTAL_SUM = 999999999;

        /// <summary>
        /// ペナルティスコア 負け減点
        /// </summary>
        public static readonly int LOSE_DEMERIT_SCORE = 400;

        /// <summary>
        /// スコア下限 Sランク
        /// </summary>
        public static readonly int LOWER_LIMIT_SCORE_RANK_S = 1700;

        /// <summary>
        /// スコア下限 Aランク
        /// </summary>
        public static readonly int LOWER_LIMIT_SCORE_RANK_A = 1200;

        /// <summary>
        /// スコア下限 Bランク
        /// </summary>
        public static readonly int LOWER_LIMIT_SCORE_RANK_B = 800;

        /// <summary>
        /// スコア下限 Cランク
        /// </summary>
        public static readonly int LOWER_LIMIT_SCORE_RANK_C = 300;

        /// <summary>
        /// 信用度下限 Sランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_S = 23;

        /// <summary>
        /// 信用度下限 A+ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_A_PLUS = 20;

        /// <summary>
        /// 信用度下限 A-ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_A_MINUS = 17;

        /// <summary>
        /// 信用度下限 B+ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_B_PLUS = 15;

        /// <summary>
        /// 信用度下限 B-ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_B_MINUS = 12;

        /// <summary>
        /// 信用度下限 C+ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_C_PLUS = 10;

        /// <summary>
        /// 信用度下限 C-ランク
        /// </summary>
        public static readonly int LOWER_LIMIT_TOTAL_RANK_C_MINUS = 6;

        /// <summary>
        /// スコアカウントアップ時間
        /// </summary>
        public static readonly float SCORE_COUNT_UP_TIME = 0.5f;

        /// <summary>
        /// スコアライン表示時間
        /// </summary>
        public static readonly float SCORE_LINE_DISP_TIME = 1.0f;

        /// <summary>
        /// ランクアイドル演出時間
        /// </summary>
        public static readonly float RANK_IDLE_TIME = 0.1f;

        /// <summary>
        /// エージェントランクゲージ開始のウェイト
        /// </summary>
        public static readonly float AGENT_RANK_GAUGE_ANIMATION_WAIT_TIME = 1.0f;

        /// <summary>
        /// エージェントランク時ゲージ変化時間
        /// </summary>
        public static readonly float AGENT_RANK_GAUGE_ANIMATION_TIME = 1.0f;

        /// <summary>
        /// ジョーカー成長ゲージ開始のウェイト
        /// </summary>
        public static readonly float JOKER_GROWTH_GAUGE_ANIMATION_WAIT_TIME = 1.0f;

        /// <summary>
        /// ジョーカー成長時ゲージ変化時間
        /// </summary>
        public static readonly float JOKER_GROWTH_GAUGE_ANIMATION_TIME = 1.0f;

        /// <summary>
        /// 次のアニメーションに進む時間
        /// </summary>
        public static readonly float AUTO_NEXT_SEQUENCE_WAIT_TIME = 5.0f;

        /// <summary>
        /// 次の遷移先に遷移する時間
        /// </summary>
        public static readonly float BEFORE_CHANGE_SCENE_WAIT_TIME = 3.0f;

        /// <summary>
        /// エージェントのプレハブの名前
        /// </summary>
        public static readonly string AGENT_PREFAB_NAME = "bustup_{0}_00_00";

        /// <summary>
        /// ランク別色 S
        /// </summary>
        public static readonly Color RANK_COLOR_S = UnityEx.CreateColor(251, 234, 108);
        
        /// <summary>
        /// ランク別色 A
        /// </summary>
        public static readonly Color RANK_COLOR_A = UnityEx.CreateColor(241, 65, 6);
        
        /// <summary>
        /// ランク別色 B
        /// </summary>
        public static readonly Color RANK_COLOR_B = UnityEx.CreateColor(85, 235, 0);
        
        /// <summary>
        /// ランク別色 C
        /// </summary>
        public static readonly Color RANK_COLOR_C = UnityEx.CreateColor(91, 247, 255);
        
        /// <summary>
        /// ランク別色 D
        /// </summary>
        public static readonly Color RANK_COLOR_D = UnityEx.CreateColor(172, 0, 172);

        /// <summary>
        /// デッキ⾃独性ランク別カラー S
        /// </summary>
        public static readonly Color DECK_ORIGINALITY_RANK_COLOR_S = UnityEx.CreateColor(186, 223, 255);

        /// <summary>
        /// デッキ⾃独性ランク別カラー A
        /// </summary>
        public static readonly Color DECK_ORIGINALITY_RANK_COLOR_A = UnityEx.CreateColor(255, 18, 36);

        /// <summary>
        /// デッキ⾃独性ランク別カラー B
        /// </summary>
        public static readonly Color DECK_ORIGINALITY_RANK_COLOR_B = UnityEx.CreateColor(255, 180, 0);

        /// <summary>
        /// デッキ⾃独性ランク別カラー C
        /// </summary>
        public static readonly Color DECK_ORIGINALITY_RANK_COLOR_C = UnityEx.CreateColor(0, 255, 14);

        /// <summary>
        /// デッキ⾃独性ランク別カラー D
        /// </summary>
        public static readonly Color DECK_ORIGINALITY_RANK_COLOR_D = UnityEx.CreateColor(0, 201, 255);

        /// <summary>
        /// スコアリザルトアニメーション名 スコア待機 アニメーション
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_IDLE = "Score_result_Idle";

        /// <summary>
        /// スコアリザルトアニメーション名 ランク待機 アニメーション
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_RANK_IDLE = "Score_result_score_rank_Idle";

        /// <summary>
        /// スコアリザルトアニメーション名 トータルスコア アニメーション
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_TOTAL_SCORE = "Score_result_total_score_In";

        /// <summary>
        /// スコアリザルトアニメーション名 合計増減スコア アニメーション
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_SUM_SCORE = "Score_result_sum_score_In";

        /// <summary>
        /// スコアリザルトアニメーション名 カードパック 通常
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_REWARD = "Score_result_get_reward_normal_In";

        /// <summary>
        /// スコアリザルトアニメーション名 カードパック SP
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_REWARD_SP = "Score_result_get_reward_sp_In";

        /// <summary>
        /// スコアリザルトアニメーション名 退場 アニメーション
        /// </summary>
        public static readonly string SCORE_RESULT_ANIMATION_OUT = "Score_result_Out";
        
        /// <summary>
        /// エージェントランクアニメーション名 ランクアップ アニメーション
        /// </summary>
        public static readonly string AGENT_RANK_RESULT_RANK_UP = "Agent_rank_up";
        
        /// <summary>
        /// エージェントランクアニメーション名 ランクアップSP アニメーション
        /// </summary>
        public static readonly string AGENT_RANK_RESULT_RANK_UP_SP = "Agent_rank_up_sp";

        /// <summary>
        /// エージェントランクアニメーション名 ランクダウン アニメーション
        /// </summary>
        public static readonly string AGENT_RANK_RESULT_RANK_DOWN = "Agent_rank_down";
        
        /// <summary>
        /// エージェントランクアニメーション名 デッキ独自性強調 アニメーション
        /// </summary>
        public static readonly string AGENT_RANK_RESULT_DECK_ORIGINALITY = "Agent_rank_deck_originalty";

        /// <summary>
        /// エージェントランクアニメーション名 退場 アニメーション
        /// </summary>
        public static readonly string AGENT_RANK_RESULT_ANIMATION_OUT = "Agent_rank_result_Out";

        /// <summary>
        /// ジョーカー成長アニメーション名 待機 アニメーション
        /// </summary>
        public static readonly string JOKER_GROWTH_RESULT_ANIMATION_IDLE = "Joker_growth_result_Idle";

        /// <summary>
        /// ジョーカー成長アニメーション名 退場 アニメーション
        /// </summary>
        public static readonly string JOKER_GROWTH_RESULT_ANIMATION_OUT = "Joker_growth_result_Out";

        /// <summary>
        /// キャラクターアニメーション名 退場 アニメーション
        /// </summary>
        public static readonly string CHARACTER_ANIMATION_OUT = "Character_Out";

        /// <summary>
        /// リザルトタイトルアニメーション名 退場 アニメーション
        /// </summary>
        public static readonly string RESULT_TITLE_ANIMATION_OUT = "Result_title_Out";

        /// <summary>
        /// チュートリアル 完了キー
        /// </summary>
        public static readonly string KEY_COMPLETE = "ResultComplete";

        /// <summary>
        /// スコア表示チュートリアルテーブル名
        /// </summary>
        public static readonly string KEY_TABLE_NAME_SCORE = "RankMatch/ScoreResult";

        /// <summary>
        /// エージェントランク表示チュートリアルテーブル名
        /// </summary>
        public static readonly string KEY_TABLE_NAME_AGENT_RANK = "RankMatch/AgentRankResult";

        /// <summary>
        /// ジョーカー表示チュートリアルテーブル名
        /// </summary>
        public static readonly string KEY_TABLE_NAME_JOKER_GROWTH = "RankMatch/JokerGrowthResult";

        /// <summary>
        /// リザルト説明表示チュートリアルテーブル名
        /// </summary>
        public static readonly string KEY_TABLE_NAME_FINAL = "RankMatch/Result";

        /// <summary>
        /// カードパック獲得ダイアログタイトル
        /// </summary>
        public static readonly string REWARD_DIALOG_TITLE = "カードパックを獲得！";

        /// <summary>
        /// スコアランク
        /// </summary>
        public enum eScoreRank
        {
            /// <summary>
            /// なし
            /// </summary>
            NONE,

            /// <summary>
            /// Order matters: ResultDeckOriginality derives list indices from these values (D=1
            /// gives index 0), so reordering breaks that mapping.
            /// </summary>
            D,
            C,
            B,
            A,
            S,
		}

        /// <summary>
        /// 評価ランク
        /// </summary>
        public enum eTotalRank
        {
            /// <summary>
            /// なし
            /// </summary>
            NONE,

            /// <summary>
            /// Ascending order from D to S; only C_MINUS and above have LOWER_LIMIT_TOTAL_RANK
            /// thresholds here, so a value below 6 corresponds to D.
            /// </summary>
            D,
            C_MINUS,
            C_PLUS,
            B_MINUS,
            B_PLUS,
            A_MINUS,
            A_PLUS,
            S
        }
    }
}
