/*
 * Shows the deck's DOB point total and the rank name that total reaches. The total is each current
 * deck card's OP times its PossesionCount, summed, plus the OP of the deck's joker. The rank is
 * the first entry in the DOB rank list whose MinPoint is at or below the total. Setup draws once,
 * then draws again whenever the agent or custom id changes or the deck manager reports a deck
 * count change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Alralin.Modules.Data.interfaces;
using System.Linq;
using UniRx;
using System.Collections.ObjectModel;
using System;

namespace DeckEdit
{
    public class CommonUIDeckCardInfoPanel : MonoBehaviour
    {
        [SerializeField]
        Text m_TxtDOB;
        [SerializeField]
        Text m_TxtRANK;
        /// <summary>
        /// The rank list is loaded on first access to DobRanks and reused after that.
        /// </summary>
        ReadOnlyCollection<IDobRank> m_DobRanks = null;

        List<EditDeckCardInfo> CardInfos { get; set; }
        ReadOnlyCollection<IDobRank> DobRanks
        {
            get
            {
                if (m_DobRanks == null)
                {
                    m_DobRanks = DeckEditHelper.GetDOBRank();
                }
                return m_DobRanks;
            }
        }
        UserDeckData DeckData { get; set; }

        void OnDestroy()
        {
            // Removes the handler so the manager no longer calls UpdateText on this destroyed
            // panel.
            UserDeckDataManager.Instance.EventDeckNumChanged -= UpdateText;
        }

        public void Setup(UserDeckData deckData)
        {
            DeckData = deckData;
            UpdateText();
            
            // Skip(1) drops the value emitted on the first check, because UpdateText has just run.
            this.ObserveEveryValueChanged(_ => deckData.agentID)
                .Skip(1)
                .Subscribe(id => { UpdateText(); })
                .AddTo(this);

            this.ObserveEveryValueChanged(_ => deckData.customID)
                .Skip(1)
                .Subscribe(id => { UpdateText(); })
                .AddTo(this);
            // Paired with the removal in OnDestroy.
            UserDeckDataManager.Instance.EventDeckNumChanged += UpdateText;

        }

        public void UpdateText()
        {
            var point = GetDOB(UserDeckDataManager.Instance.GetCurrentDeckCardInfos());
            var rankName = GetDOBRankName(point);
            m_TxtDOB.text = point.ToString();
            m_TxtRANK.text = rankName;
        }

        string GetDOBRankName(int point)
        {
            string name = string.Empty;
            // The first match wins, so the result depends on list order, and entries with MinPoint
            // -1 never match. Example: for ranks ordered 300, 200, 100, a point of 250 gives the
            // 200 rank. If nothing matches, the name is empty.
            for (int i = 0; i < DobRanks.Count; ++i)
            {
                var rank = DobRanks[i];
                if (rank.MinPoint == -1) continue;

                if (rank.MinPoint <= point)
                {
                    name = rank.Id;
                    break;
                }
            }
            return name;
        }

        int GetDOB(ReadOnlyCollection<EditDeckCardInfo> cardInfos)
        {
            var opInfo = DeckEditHelper.GetJokerJop(DeckData.agentID, DeckData.customID);
            var opAll
                = cardInfos.Sum(info =>
                {
                    // Example: a card with OP 5 held twice, a card with OP 3 held once, and a
                    // joker OP of 10 give 10 + 3 + 10 = 23.
                    return DeckEditHelper.GetCardOp(info.UserCard.CardId) * info.PossesionCount;
                })
                + opInfo;

            return opAll;
        }
    }
}
