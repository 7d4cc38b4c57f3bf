/*
 * Mirrors one player's hand, reconciling it with each server snapshot the same way as the other
 * zones but with a branch on the server card's category. Cards whose BaseCardInfo category is
 * Joker are handled as CardJokerInfo with the joker snapshot; all others use plain CardInfo.
 * Existing objects are matched by Index and updated in place, unmatched server cards get new
 * objects, and stale cards are dropped.
 */
using Alralin.Modules.StaticData.Types;
using System;
using System.Collections.Generic;

namespace Battle
{
    public class HandInfo
    {
        List<CardInfo> m_CardList = new List<CardInfo>();
        public void SetCardList(List<CardInfo> value)
        {
            m_CardList.Clear();
            for (int i = 0; i < value.Count; i++)
            {
                m_CardList.Add(value[i]);
            }
        }
        public List<CardInfo> CardList { get { return m_CardList; } }

        //=================================================================================
        // 外部API
        //=================================================================================
        public HandInfo() { }
        public HandInfo(Server.ServerHandInfo param)
        {
            Convert(param);
        }
        public void Copy(HandInfo param)
        {
            SetCardList(param.CardList);
        }
        public void Convert(Server.ServerHandInfo param)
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
                        // The branch uses the incoming snapshot's category, not the type of the
                        // existing object. A matched card whose snapshot category is Joker must
                        // already be a CardJokerInfo, or the cast throws InvalidCastException.
                        switch (_param.BaseCardInfo.Category)
                        {
                            case CardCategory.Joker:
                                {
                                    CardJokerInfo _joker = (CardJokerInfo)_exists;
                                    _joker.Convert((Server.ServerJokerCardInfo)_param);
                                    _exists = _joker;

                                }
                                break;
                            default:
                                // Calls CardInfo.Convert, which also fetches the base card again
                                // from the database.
                                _exists.Convert(_param);
                                break;
                        }
                        m_CardList.Remove(_exists);
                        break;
                    }
                }

                // 見つからなかったので、新規作成
                if (_exists == null)
                {
                    // New cards get the same category split, so a joker first seen here is created
                    // as a CardJokerInfo.
                    switch (_param.BaseCardInfo.Category)
                    {
                        case CardCategory.Joker:
                            {
                                CardJokerInfo _joker = new CardJokerInfo();
                                _joker.Convert((Server.ServerJokerCardInfo)_param);
                                _exists = _joker;
                            }
                            break;
                        default:
                            _exists = new CardInfo();
                            _exists.Convert(_param);
                            break;
                    }
                }
                _list.Add(_exists);
            }

            // The new list holds the reused and created objects in server order; cards left in the
            // old list are discarded.
            SetCardList(_list);
        }
    }
}
