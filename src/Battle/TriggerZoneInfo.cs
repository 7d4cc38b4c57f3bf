/*
 * Mirrors one player's trigger zone as a list of CardInfo objects, reconciled with each server
 * snapshot by card Index like the graveyard. Matching cards are updated in place, new ones are
 * created, order follows the server, and cards missing from the snapshot are dropped.
 */
using System.Collections.Generic;

namespace Battle
{
    public class TriggerZoneInfo
    {
        List<CardInfo> m_CardList = new List<CardInfo>();
        public void SetCardList(List<CardInfo> value)
        {
            m_CardList.Clear();
            // AddRange shares the CardInfo objects, so Copy leaves both zones holding the same
            // cards. Passing this zone's own list empties it.
            m_CardList.AddRange(value);
        }
        public List<CardInfo> CardList { get { return m_CardList; } }

        public void Copy(TriggerZoneInfo _param)
        {
            SetCardList(_param.CardList);
        }
        public void Convert(Server.ServerTriggerZoneInfo param)
        {
            List<CardInfo> _list = new List<CardInfo>();

            foreach (Server.ServerCardInfo _param in param.CardList)
            {
                CardInfo _exists = null;
                for (int i = 0, max = m_CardList.Count; i < max; i++)
                {
                    if (m_CardList[i].Index == _param.Index)
                    {
                        _exists = m_CardList[i];
                        _exists.Convert(_param);
                        m_CardList.Remove(_exists);
                        break;
                    }
                }

                // 見つからなかったので、新規作成
                if (_exists == null)
                {
                    // Unlike HandInfo there is no joker branch, so every new card here is a plain
                    // CardInfo.
                    _exists = new CardInfo();
                    _exists.Convert(_param);
                }

                _list.Add(_exists);
            }

            SetCardList(_list);
        }
    }
}
