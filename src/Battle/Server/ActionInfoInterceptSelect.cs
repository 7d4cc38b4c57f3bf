/*
 * Carries the card choices for one player's intercept selection, turning the int array into a
 * List<int>; Call forwards it to BattleServer.Instance.Sender.ActionInterceptSelect.
 */
namespace Battle.Server
{
    using System;
    using System.Collections.Generic;

    [Serializable]
    public class ActionInfoInterceptSelect : BaseActionInfo
    {
        public ActionInfoInterceptSelect(int playerIndex, int[] cardList)
        {
            m_PlayerIndex = playerIndex;
            m_CardList = new List<int>();
            // Copies element by element in array order. An empty array gives an empty list, and a
            // null array throws on Length.
            for( int cnt = 0 ; cnt < cardList.Length ; cnt++ )
            {
                m_CardList.Add( cardList[cnt] );
            }
        }

        public override void Call()
        {
            BattleServer.Instance.Sender.ActionInterceptSelect(this);
        }

        public int PlayerIndex { get { return m_PlayerIndex; } }
        public List<int> CardList { get { return m_CardList; } }

        private int m_PlayerIndex;
        private List<int> m_CardList; 
    }
}
