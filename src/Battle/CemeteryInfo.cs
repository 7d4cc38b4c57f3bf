/*
 * Mirrors one player's graveyard and exclusion zone as a single card list, with each card's
 * IsExclusion flag deciding which zone it belongs to. Convert rebuilds the list from a server
 * snapshot while reusing existing CardInfo objects whose Index matches. TrashZone, ExclusionZone
 * and CemeteryOnlyCount filter that list on demand.
 */
using System.Collections.Generic;
using System.Linq;

namespace Battle
{
    public class CemeteryInfo
    {
        // 墓地＋除外ゾーンの合計
        List<CardInfo> m_CardList = new List<CardInfo>();
        public void SetCardList(List<CardInfo> value)
        {
            m_CardList.Clear();
            // AddRange keeps the same CardInfo references, so Copy shares card objects with its
            // source. Passing this object's own CardList clears it first and leaves it empty.
            m_CardList.AddRange(value);
        }
        public List<CardInfo> CardList { get { return m_CardList; } }

        public void Copy(CemeteryInfo param)
        {
            SetCardList(param.CardList);
        }
        public void Convert(Server.ServerCemeteryInfo param)
        {
            List<CardInfo> _list = new List<CardInfo>();

            // The result order follows the server list. Example: old cards with Index 1 and 2 and
            // server cards 2 and 3 give the list [updated card 2, new card 3], and card 1 is
            // dropped.
            foreach (Server.ServerCardInfo _param in param.CardList)
            {

                CardInfo _exists = null;
                for (int i = 0, max = m_CardList.Count; i < max; i++)
                {
                    if (m_CardList[i].Index == _param.Index)
                    {
                        _exists = m_CardList[i];

                        // Existing entries go through CardInfo.Convert, so even a CardJokerInfo
                        // here gets its base card from the database lookup.
                        _exists.Convert(_param);
                        // Removing the match stops a second server card with the same Index from
                        // reusing the same object.
                        m_CardList.Remove(_exists);
                        break;
                    }
                }

                // 見つからなかったので、新規作成
                if (_exists == null)
                {
                    _exists = new CardInfo();
                    _exists.Convert(_param);
                }

                _list.Add(_exists);
            }

            SetCardList(_list);
        }

        public int CemeteryOnlyCount()
        {
            return m_CardList.Where(x => !x.IsExclusion).Count();

        }

        public List<CardInfo> TrashZone
        {
            // Each access builds a new list, so edits to it do not change m_CardList, though the
            // cards themselves are shared.
            get { return m_CardList.Where(x => !x.IsExclusion).ToList(); }
        }

        public List<CardInfo> ExclusionZone
        {
            get { return m_CardList.Where(x => x.IsExclusion).ToList(); }
        }
    }
}
