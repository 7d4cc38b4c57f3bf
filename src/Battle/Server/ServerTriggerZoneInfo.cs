/*
 * Holds the cards in a player's trigger zone as a list capped at BattleDefine.MaxTriggerCardNum.
 * It answers lookups by card Index, by CardHandle, and for cost-down candidates by color.
 * ServerPlayerInfo refreshes each card's state through StateUpdate and removes cards through
 * ExtractCard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.StaticData.Types;

namespace Battle.Server
{
    // トリガーゾーン
    [System.Serializable]
    public class ServerTriggerZoneInfo
    {
        // カード
        private List<ServerCardInfo> m_CardList = new List<ServerCardInfo>();

        public ServerTriggerZoneInfo()
        {
        }

        public ServerTriggerZoneInfo(ServerTriggerZoneInfo src)
        {
            for (int i = 0; i < src.m_CardList.Count; i++)
            {
                // Each card is deep-copied, so the copied zone does not share card objects with
                // the source.
                m_CardList.Add(src.m_CardList[i].DeepCopy());
            }
        }

        public void SetCardList(List<ServerCardInfo> value)
        {
            // Contents are replaced in place, keeping the same list instance that CardList hands
            // out to callers.
            m_CardList.Clear();
            for (int i = 0; i < value.Count; i++)
            {
                m_CardList.Add(value[i]);
            }
        }
        public List<ServerCardInfo> CardList { get { return m_CardList; } }

        /// <summary>
        /// state更新処理
        /// カードごとに条件をチェックして使用可能か確認。
        /// </summary>
        public void StateUpdate(ServerPlayerInfo player)
        {
            foreach (var card in m_CardList)
            {
                card.StateUpdateTriggerZoneCard(player);
            }
        }

        /// <summary>
        /// トリガーゾーン追加
        /// </summary>
        /// <param name="cardInfo">カード情報</param>
        /// <returns>追加成功</returns>
        public bool AddTriggerCard(ServerCardInfo cardInfo)
        {
            // Returns false without adding when the zone is full. Duplicate cards are not checked.
            if (!CanAddTriggerCard()){
                return false;
            }
            m_CardList.Add(cardInfo);
            return true;
        }

        /// <summary>
        /// トリガーゾーンのカード抜去
        /// </summary>
        /// <param name="index">対象カードインデックス</param>
        public ServerCardInfo ExtractCard(int index)
        {
            foreach(var t in m_CardList)
            {
                if (t.Index == index){
                    // Returning right after Remove stops the foreach from continuing over the
                    // changed list. Only the first card with that Index is removed.
                    m_CardList.Remove(t);
                    return t;
                }
            }

            return null;
        }

        public ServerCardInfo FirstCostDownCard(CardColor elem)
        {
            // The cost-down card is the first card in list order whose element matches and whose
            // category is Monster or EvoMonster. GetCostDownCardOrNull and CanCostDown both rely
            // on this method.
            foreach(var t in m_CardList){
                if (t.BaseCardInfo.Element == elem)// 属性一致
                {
                    if (t.BaseCardInfo.Category == CardCategory.Monster || t.BaseCardInfo.Category == CardCategory.EvoMonster)// モンスターか進化モンスター
                    {
                        return t;
                    }
                }
            }

            return null;
        }

        public ServerCardInfo GetCostDownCardOrNull(CardColor elem)
        {
            return FirstCostDownCard(elem);
        }

        public bool CanCostDown(CardColor elem)
        {
            return FirstCostDownCard(elem) != null;
        }

        public bool CanAddTriggerCard()
        {
            return m_CardList.Count < BattleDefine.MaxTriggerCardNum;
        }

        public int GetListIndex(int cardIndex)
        {
            for (int i = 0; i < m_CardList.Count; i++)
            {
                if( m_CardList[i].Index == cardIndex)
                {
                    return i;
                }
            }

            // -1 means no card with that Index is in the zone.
            return -1;
        }

        public void Clear()
        {
            m_CardList.Clear();
        }

        // カードハンドルから持っているカードを返す
        public ServerCardInfo GetCardInfo(CardHandle cardHandle)
        {
            foreach(var c in m_CardList)
            {
                if (c.CardHandle == cardHandle)
                {
                    return c;
                }
            }

            return null;
        }

        // 該当カードを持っているか？
        public bool HasTriggerZoneCard( ServerCardInfo cardInfo)
        {
            // The match is by CardHandle, so a different object carrying the same handle also
            // counts as present.
            return (GetCardInfo(cardInfo.CardHandle) != null)?true:false;
        }
    }
}
