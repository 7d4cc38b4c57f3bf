/*
 * Deck built from a saved initial card list. Initialize appends to that list and then Reset
 * refills the group from it, so calling Initialize twice doubles the deck. Cards leave from index
 * 0, which counts as the top.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Battle;

namespace Battle
{
    public class Library : CardGroupBase
    {
        private List<CardID> initDeckData = new List<CardID>();
        
        public void Initialize(IEnumerable<CardID> cardIds)
        {
            this.initDeckData.AddRange(cardIds);
            this.Reset();
        }

        /// <summary>
        /// First() throws InvalidOperationException on an empty list, so callers should check
        /// CanDraw first.
        /// </summary>
        public CardID PopFromTop()
        {
            var card = this.cards.First();
            this.cards.RemoveAt(0);
            onCountChanged.Invoke(cards.Count);
            return card;
        }

        /// <summary>
        /// Lazy iterator: no card is removed until the result is enumerated. Each card fires its
        /// own count event, and the final event fires only if enumeration runs to the end.
        /// </summary>
        public IEnumerable<CardID> PopFromTop(int num)
        {
            for (int i = 0; i < num; i++)
            {
                yield return this.PopFromTop();
            }
            onCountChanged.Invoke(cards.Count);
        }

        public CardID ViewTop()
        {
            return this.cards.First();
        }
        
        public bool CanDraw(int num)
        {
            return this.cards.Count >= num;
        }

        public void Reset()
        {
            this.Clear();
            this.AddCards(this.initDeckData);
        }
    }
}
