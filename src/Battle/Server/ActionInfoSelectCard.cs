/*
 * Describes a card selection: the choosing player, the player whose cards are targeted, the target
 * type, the select counts and the candidate cards. Call sends it through
 * BattleServer.Instance.Sender.ActionSelectCard.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;
    using Battle.Server.Ability;

    [Serializable]
    public class ActionInfoSelectCard : BaseActionInfo
    {
        public ActionInfoSelectCard(int playerIndex, int targetPlayer, Ability_TargetType target, int selectNum, int selectMax, List<ServerCardInfo> cardList)
        {
            m_PlayerIndex = playerIndex;
            m_TargetPlayerIndex = targetPlayer;
            m_TargetType = target;
            // selectNum and selectMax are stored unchanged, with no check against each other or
            // against the number of cards.
            m_SelectNum = selectNum;
            m_SelectMax = selectMax;
            // cardList must not be null; candidates are stored as DeepCopy() results in list
            // order, so Cards keeps the caller's ordering.
            for (int i = 0; i < cardList.Count; i++)
                m_Cards.Add(cardList[i].DeepCopy());
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionSelectCard(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public int TargetPlayerIndex { get { return m_TargetPlayerIndex; } }
        public Ability_TargetType TargetType { get { return m_TargetType; } }
        public int SelectNum { get { return m_SelectNum; } }
        public int SelectMax { get { return m_SelectMax; } }
        public List<ServerCardInfo> Cards { get { return m_Cards; } }

        int m_PlayerIndex;
        int m_TargetPlayerIndex;
        Ability_TargetType m_TargetType;
        int m_SelectNum;
        int m_SelectMax;
        List<ServerCardInfo> m_Cards = new List<ServerCardInfo>();
    }
}
