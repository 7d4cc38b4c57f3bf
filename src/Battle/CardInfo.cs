/*
 * Holds the client-side state of one battle card: owner side, master ID, cost, level, zone and
 * status flags, evolution and override lists, and a reference to the master card data that
 * supplies its battle points. Values are written through Set methods and read through getter-only
 * properties. Copy clones another CardInfo, and Convert fills the card from a server card
 * snapshot. Both finish by fetching the master card from General.BaseCardInfoDB by card ID, so
 * after either call the base card follows the ID rather than the source object.
 */
using Alralin.Modules.StaticData.Data;
using System.Collections.Generic;

namespace Battle
{
    public class CardInfo
    {
        #region 変数宣言
        /// <summary>
        /// The zone classes' Convert methods match server cards to existing CardInfo objects by
        /// this value and reuse the matched object instead of creating a new one.
        /// </summary>
        int m_Index = 0;            // カードの一位な番号
        Turn m_Turn;	// カードの所属(1st,2nd)
        CardID m_CardId;         // カードマスタのID
        int m_Cost = 0;             // カードのコスト
        int m_Lv = 0;               // カードのレベル
        bool m_IsSummons = false;       // 召喚中フラグ
        bool m_IsTriggerZoneSet = false;    // トリガーゾーンセットフラグ
        bool m_IsUse = false;           // 使用済みフラグ
        List<int> m_EvolutionList = new List<int>();    // 進化リスト
        List<int> m_OverrideList = new List<int>();     // 上書きリスト
        /// <summary>
        /// Master card data. Bp reads from it, so it must be set by SetBaseCardInfo, Copy or
        /// Convert before Bp is read.
        /// </summary>
        Card m_BaseCard = null;          // 元になるカード
        bool m_IsGold = false;      //ゴールドカード
        bool m_IsToken = false;
        bool m_IsExclusion = false;
        bool m_IsConditionOver = false;
        bool m_IsSeal = false;
        bool m_IsActivate = false;
        int m_ActivationCount = 0;
        #endregion


        #region プロパティ
        /// <summary>
        /// 一意な番号を設定します。
        /// </summary>
        public void SetIndex(int value)
        {
            m_Index = value;
        }
        /// <summary>
        /// 手札の一意な番号を取得します
        /// </summary>
        public int Index
        {
            get { return m_Index; }
        }

        /// <summary>
        /// カードの所属を設定します。
        /// </summary>
        public void SetTurn(Turn value)
        {
            m_Turn = value;
        }
        /// <summary>
        /// カードの所属を取得します。
        /// </summary>
        public Turn Turn
        {
            get { return m_Turn; }
        }

        /// <summary>
        /// カードマスタのIDを設定します。
        /// </summary>
        public void SetCardId(CardID value)
        {
            m_CardId = value;
        }
        /// <summary>
        /// カードマスタのIDを取得します。
        /// </summary>
        public CardID CardId
        {
            get { return m_CardId; }
        }

        /// <summary>
        /// カードのコストを設定します。
        /// </summary>
        public void SetCost(int value)
        {
            m_Cost = value;
        }
        /// <summary>
        /// カードのコストを取得します。
        /// </summary>
        public int Cost
        {
            get { return m_Cost; }
        }

        /// <summary>
        /// 攻撃力を取得します。
        /// </summary>
        public int Bp
        {
            // Level is 1-based here: Lv 1 reads BattlePoint[0] and Lv 3 reads BattlePoint[2]. The
            // default Lv of 0 would give index -1, so a level from 1 up to the number of battle
            // points must be set first.
            get { return m_BaseCard.BattlePoint[m_Lv - 1]; }
        }

        /// <summary>
        /// カードのレベルを設定します。
        /// </summary>
        public void SetLv(int value)
        {
            m_Lv = value;
        }
        /// <summary>
        /// カードのレベルを取得します。
        /// </summary>
        public int Lv
        {
            get { return m_Lv; }
        }

        /// <summary>
        /// 召喚中フラグを設定します。
        /// </summary>
        public void SetIsSummons(bool value)
        {
            m_IsSummons = value;
        }
        /// <summary>
        /// 召喚中フラグを取得します。
        /// </summary>
        public bool IsSummons
        {
            get { return m_IsSummons; }
        }

        /// <summary>
        /// トリガーゾーンセットフラグを設定します。
        /// </summary>
        public void SetIsTriggerZoneSet(bool value)
        {
            m_IsTriggerZoneSet = value;
        }
        /// <summary>
        /// トリガーゾーンセットフラグを取得します。
        /// </summary>
        public bool IsTriggerZoneSet
        {
            get { return m_IsTriggerZoneSet; }
        }

        /// <summary>
        /// 使用済みフラグを設定します。
        /// </summary>
        public void SetIsUse(bool value)
        {
            m_IsUse = value;
        }
        /// <summary>
        /// 使用済みフラグを取得します。
        /// </summary>
        public bool IsUse
        {
            get { return m_IsUse; }
        }

        /// <summary>
        /// 進化リストを設定します。
        /// </summary>
        public void SetEvolutionList(List<int> value)
        {
            // 一旦クリアしてから値の代入を行います
            m_EvolutionList.Clear();

            // Elements are copied one by one into the card's own list, so later changes to the
            // caller's list do not reach this card. Because Clear runs first, passing this card's
            // own EvolutionList leaves it empty, and a null list throws after the clear.
            for (int i = 0; i < value.Count; i++)
            {
                m_EvolutionList.Add(value[i]);
            }
        }
        /// <summary>
        /// 進化リストを取得します。
        /// </summary>
        public List<int> EvolutionList
        {
            // Returns the internal list itself, so callers that add or remove items change this
            // card's state directly.
            get { return m_EvolutionList; }
        }

        /// <summary>
        /// 上書きリストを設定します。
        /// </summary>
        public void SetOverrideList(List<int> value)
        {
            m_OverrideList.Clear();

            // Follows the same copy-after-clear rule as SetEvolutionList: the card keeps its own
            // list instance, and passing its own OverrideList leaves it empty.
            for (int i = 0; i < value.Count; i++)
            {
                m_OverrideList.Add(value[i]);
            }
        }
        /// <summary>
        /// 上書きリストを取得します。
        /// </summary>
        public List<int> OverrideList
        {
            get { return m_OverrideList; }
        }

        /// <summary>
        /// 元になるカード情報を設定します。
        /// </summary>
        public void SetBaseCardInfo(Card value)
        {
            // Replaces the master card reference directly. CardJokerInfo uses this to attach a
            // card built in code instead of one from the database.
            m_BaseCard = value;
        }
        /// <summary>
        /// 元になるカード情報を取得します。
        /// </summary>
        public Card BaseCardInfo
        {
            get { return m_BaseCard; }
        }
        /// <summary>
        /// ゴールドカードフラグを設定します。
        /// </summary>
        public void SetIsGold(bool value)
        {
            m_IsGold = value;
        }
        /// <summary>
        /// ゴールドカードフラグを取得します。
        /// </summary>
        public bool IsGold
        {
            get { return m_IsGold; }
        }
        /// <summary>
        /// トークンカードフラグを設定します。
        /// </summary>
        public void SetIsToken(bool value)
        {
            m_IsToken = value;
        }
        /// <summary>
        /// トークンカードフラグを取得します。
        /// </summary>
        public bool IsToken
        {
            get { return m_IsToken; }
        }

        /// <summary>
        /// 除外フラグを設定します。
        /// </summary>
        public void SetIsExclusion(bool value)
        {
            m_IsExclusion = value;
        }
        /// <summary>
        /// 除外フラグを取得します。
        /// </summary>
        public bool IsExclusion
        {
            get { return m_IsExclusion; }
        }

        /// <summary>
        /// カードエフェクトの発動条件成否を取得
        /// </summary>
        public bool IsConditionOver
        {
            get { return m_IsConditionOver; }
        }
        public void SetConditionOver(bool sw)
        {
            m_IsConditionOver = sw;
        }

        /// <summary>
        /// シールフラグを設定します。
        /// </summary>
        public void SetIsSeal(bool value)
        {
            m_IsSeal = value;
        }
        /// <summary>
        /// シールフラグを取得します。
        /// </summary>
        public bool IsSeal
        {
            get { return m_IsSeal; }
        }

        /// <summary>
        /// 発動中フラグを設定します。
        /// </summary>
        public void SetIsActivate(bool value)
        {
            m_IsActivate = value;
        }
        /// <summary>
        /// 発動中フラグを取得します。
        /// </summary>
        public bool IsActivate
        {
            get { return m_IsActivate; }
        }

        /// <summary>
        /// 発動回数を設定します。
        /// </summary>
        public void SetActivationCount(int value)
        {
            m_ActivationCount = value;
        }
        /// <summary>
        /// 発動回数を取得します。
        /// </summary>
        public int ActivationCount
        {
            get { return m_ActivationCount; }
        }
        #endregion

        #region 外部API
        /// <summary>
        /// Clones another card field by field. Lists are copied element-wise, so the two cards do
        /// not share list instances. The base card is not taken from param but looked up again by
        /// CardId. Joker fields of a CardJokerInfo source are not part of this copy.
        /// </summary>
        public void Copy(CardInfo param)
        {
            SetIndex(param.Index);
            SetTurn(param.Turn);
            SetCardId(param.CardId);
            SetCost(param.Cost);
            SetLv(param.Lv);
            SetIsSummons(param.IsSummons);
            SetIsTriggerZoneSet(param.IsTriggerZoneSet);
            SetIsUse(param.IsUse);
            SetEvolutionList(param.EvolutionList);
            SetOverrideList(param.OverrideList);
            SetIsGold(param.IsGold);
            SetIsToken(param.IsToken);
            SetIsExclusion(param.IsExclusion);
            SetConditionOver(param.IsConditionOver);
            SetIsSeal(param.IsSeal);
            SetIsActivate(param.IsActivate);
            SetActivationCount(param.ActivationCount);

            // Runs after SetCardId so the lookup uses the copied ID; the lookup result is cast to
            // Card.
            m_BaseCard = (Card)General.BaseCardInfoDB.GetInfo(param.CardId);
        }
        /// <summary>
        /// Fills the card from a server snapshot. The server's CardId is cast to uint to build the
        /// CardID, and, as in Copy, the ID is set before the master lookup.
        /// </summary>
        public void Convert(Server.ServerCardInfo param)
        {
            SetIndex(param.Index);
            SetTurn(param.Turn);
            SetCardId(new CardID((uint)param.CardId, false));
            SetCost(param.Cost);
            SetLv(param.Lv);
            SetIsSummons(param.IsSummons);
            SetIsTriggerZoneSet(param.IsTriggerZoneSet);
            SetIsUse(param.IsUse);
            SetEvolutionList(param.EvolutionList);
            SetOverrideList(param.OverrideList);
            SetIsGold(param.IsGold);
            SetIsToken(param.IsToken);
            SetIsExclusion(param.IsExclusion);
            SetConditionOver(param.IsConditionOver);
            SetIsSeal(param.IsSeal);
            SetIsActivate(param.IsActivate);
            SetActivationCount(param.ActivationCount);

            // Uses m_CardId, which was just set above, so the base card matches the converted ID.
            m_BaseCard = (Card)General.BaseCardInfoDB.GetInfo(m_CardId);
        }
        #endregion
    }

}
