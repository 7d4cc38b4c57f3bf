/*
 * Keeps an ordered list of card IDs that subclasses share, and exposes it to outside code as a
 * read-only view. Adding or clearing cards fires onCountChanged with the new count. Shuffle passes
 * its seed to a Shuffle extension and fires no count event.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Battle;
using UnityEngine.Events.Custom;

namespace Battle
{
    public class CardGroupBase
    {
        protected List<CardID> cards = new List<CardID>();

        /// <summary>
        /// AsReadOnly wraps the live list, so the view shows later adds and removals without being
        /// fetched again.
        /// </summary>
        public ReadOnlyCollection<CardID> CardIdList { get {return this.cards.AsReadOnly();} }
        public UnityEventInt onCountChanged = new UnityEventInt();
        public bool IsEmpty { get { return this.cards.Count == 0; } }
        public int CountAll { get { return this.cards.Count; } }

        public void AddCard(CardID cardId)
        {
            this.cards.Add(cardId);
            onCountChanged.Invoke(cards.Count);
        }

        public void AddCards(IEnumerable<CardID> cardIds)
        {
            this.cards.AddRange(cardIds);
            onCountChanged.Invoke(cards.Count);
        }

        public void Shuffle(int seed)
        {
            this.cards.Shuffle(seed);
        }

        public void Clear()
        {
            this.cards.Clear();
            onCountChanged.Invoke(cards.Count);
        }
    }
}
