/*
 * Collects per-match statistics into a lazily created singleton and turns them into five score
 * categories. Each category is a sum of counts multiplied by fixed coefficients. Callers must run
 * Initialize first, because AbilityNum stays null until then and GetScoreAbilityCombo would throw.
 */
using UnityEngine;
using System.Collections.Generic;

namespace General
{
    public class ScoreManager
    {

        /*　放置時間　*/
        public const int COEFFICIENT_REMAIN_SECOND      = 10;  //・残り時間(残72秒放置なら72)
        public const int COEFFICIENT_REMAIN_ROUND       = 100; //・残りラウンド(残ターン数×100点)

        /*　ユニット抹殺合戦　*/
        public const int COEFFICIENT_KILL_NUM           = 100;  //(討伐した数×100点)
        public const int COEFFICIENT_BATTLE_NUM         = 100;  //戦闘した回数(戦闘した数×100点)

        /*   ライフ有利　*/
        public const int COEFFICIENT_DAMAGE             = 150;   //与えたダメージ(与えたダメージ×150点)
        public const int COEFFICIENT_LIFE               = 150;   //残ライフ(残ライフ×150点)

        /*　技メーター　*/
        public const int COEFFICIENT_ABILITY_NUM_1      = 50;  
        public const int COEFFICIENT_ABILITY_NUM_2      = 150; 
        public const int COEFFICIENT_ABILITY_NUM_3      = 250; 
        public const int COEFFICIENT_ABILITY_NUM_4      = 350; 
        public const int COEFFICIENT_ABILITY_NUM_5      = 500; 


        /*　キセキカード　*/
        public const int COEFFICIENT_DRAW_JOKER         = 500; //取得した数×500点
        public const int COEFFICIENT_USE_JOKER          = 500; //使用した場合500点

        /*　オーバークロック　*/
        public const int COEFFICIENT_OVER_CLOCK_NUM     = 500; //使用した数×500点

        #region Singleton
        // デフォルトコンストラクタをprivateにしておく
        private ScoreManager() { }
        private static ScoreManager s_Instance = null;
        /// <summary>
        /// The instance is created on first access. Its values persist until Initialize is called
        /// again.
        /// </summary>
        public static ScoreManager Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    s_Instance = new ScoreManager();
                }
                return s_Instance;
            }
        }
        #endregion
        
        

        public int RemainSecond { set; get; }    //放置時間
        public int RemainRound { set; get; }     //残りラウンド数
        public int KillNum { set; get; }         //撃破したユニットの数
        public int BattleNum { set; get; }       //戦闘を行った回数
        public int Damage { set; get; }          //与えたダメージ
        public int Life { set; get; }            //残ライフ
        /// <summary>
        /// Each entry is one ability use's turn count. GetScoreAbilityCombo scores it by tier.
        /// </summary>
        public List<int> AbilityNum { set; get; }//技使用ターン数

        public bool DrawJokerCard { set; get; }  //キセキカード入手
        public bool UseJokerCard { set; get; }   //キセキカード使用

        public int OverClockNum { set; get; }    //オーバークロック使用回数

        /// <summary>
        /// Resets every counter and replaces AbilityNum with a new empty list, which discards
        /// earlier entries.
        /// </summary>
        public void Initialize()
        {
            this.RemainSecond = 0;
            this.RemainRound = 0;
            this.KillNum = 0;
            this.BattleNum = 0;
            this.Damage = 0;
            this.Life = 0;
            this.AbilityNum = new List<int>();
            this.DrawJokerCard = false;
            this.UseJokerCard = false;
            this.OverClockNum = 0;

        }
       
        /*　放置時間　*/
        public int GetScoreThinkingTime()
        {
            // Example: 72 seconds left and 3 rounds left give 72×10 + 3×100 = 1020.
            return this.RemainSecond * COEFFICIENT_REMAIN_SECOND + this.RemainRound * COEFFICIENT_REMAIN_ROUND;
        }

        /*　ユニット抹殺合戦　*/
        public int GetScoreUnitBattle()
        {
            return this.KillNum * COEFFICIENT_KILL_NUM + this.BattleNum * COEFFICIENT_BATTLE_NUM;
        }

        /*　ライフ有利　*/
        public int GetScoreLifeAdvantage()
        {
            // Example: 4 damage and 6 life give 4×150 + 6×150 = 1500.
            return this.Damage * COEFFICIENT_DAMAGE+ this.Life * COEFFICIENT_LIFE;
        }

        /*　技メーター　*/
        public int GetScoreAbilityCombo()
        {
            int ability_num = 0;
            // Each entry scores by tier: 1→50, 2→150, 3→250, 4→350, and 5 or more →500. Zero and
            // negative values add nothing. Example: [1, 3, 7, 0] gives 50 + 250 + 500 + 0 = 800.
            foreach(int num in this.AbilityNum){
                if(num >= 5){
                    ability_num += COEFFICIENT_ABILITY_NUM_5; //5
                }else if(num == 4){
                    ability_num += COEFFICIENT_ABILITY_NUM_4; //4
                }else if(num == 3){
                    ability_num += COEFFICIENT_ABILITY_NUM_3; //3
                }else if(num == 2){
                    ability_num += COEFFICIENT_ABILITY_NUM_2; //2
                }else if(num == 1){
                    ability_num += COEFFICIENT_ABILITY_NUM_1; //1
                }
            }
            return ability_num;
        }
       
        /*　キセキカード　*/
        public int GetScoreJokerAndOverClock()
        {
            int draw = this.DrawJokerCard ? COEFFICIENT_DRAW_JOKER : 0;
            int use = this.UseJokerCard ? COEFFICIENT_USE_JOKER : 0;

            // Example: a drawn and used card plus 2 overclocks gives 500 + 500 + 2×500 = 2000.
            return draw + use + (this.OverClockNum * COEFFICIENT_OVER_CLOCK_NUM);
        }
    }
}
