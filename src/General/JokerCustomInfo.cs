using Alralin.Modules.StaticData.Types;
using System.Collections.Generic;

namespace General
{
    public class JokerCustomInfo
    {
        /// <summary>
        /// Lists start empty rather than null, so readers may enumerate them before any data is
        /// set.
        /// </summary>
        public JokerCustomInfo()
        {
            JokerGaugeUpLvRate = new List<float>();
            JokerLvUpExperiencePoint = new List<int>();
        }

        /// <summary>
        /// ジョーカーID
        /// </summary>
        public int JokerID { get; set; }

        /// <summary>
        /// カスタムID
        /// </summary>
        public int CustomID { get; set; }

        /// <summary>
        /// データベース用アビリティID
        /// </summary>
        public int DBAbilityID { get; set; }

        /// <summary>
        /// ジョーカーカテゴリ
        /// </summary>
        public CardCategory Category { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public CardColor Element { get; set; }

        /// <summary>
        /// コスト
        /// </summary>
        public int Cost { get; set; }

        /// <summary>
        /// ジョーカー名
        /// </summary>
        public string JokerName { get; set; }

        /// <summary>
        /// アビリティ名
        /// </summary>
        public string AbilityName { get; set; }

        /// <summary>
        /// バトル説明文
        /// </summary>
        public string BattleCaption { get; set; }

        /// <summary>
        /// クスタマイズ説明文
        /// </summary>
        public string CustomCaption { get; set; }

        /// <summary>
        /// キャラ選択画面用説明文
        /// </summary>
        public string CharaSelectCaption { get; set; }

        /// <summary>
        /// アビリティID
        /// </summary>
        public int AbilityID { get; set; }

        /// <summary>
        /// ジョーカーゲージ上昇最大値
        /// </summary>
        public float JokerGaugeUpMaxVal { get; set; }

        /// <summary>
        /// ジョーカーゲージ上昇感覚
        /// </summary>
        public float JokerGaugeUpInterval { get; set; }

        /// <summary>
        /// ジョーカーゲージ上昇最大時間
        /// </summary>
        public float JokerGaugeUpMaxTime { get; set; }

        /// <summary>
        /// ジョーカーゲージ固定上昇値
        /// </summary>
        public float JokerGaugeUpFixVal { get; set; }

        /// <summary>
        /// ジョーカーゲージ上昇時の相手ライフに与えるダメージ
        /// </summary>
        public float JokerGaugeUpLifeDmgVal { get; set; }

        /// <summary>
        /// ジョーカーゲージ上昇レベル値
        /// </summary>
        public List<float> JokerGaugeUpLvRate { get; set; }

        /// <summary>
        /// ジョーカーレベルアップ経験値
        /// </summary>
        public List<int> JokerLvUpExperiencePoint { get; set; }

        /// <summary>
        /// ジョーカー画像ファイル名
        /// </summary>
        public string TextureFileName { get; set; }
    }
}
