/*
 * Holds a deck as a list of card IDs built from raw uint values. Initialize appends to whatever
 * the list already holds. Verify requires exactly 40 entries, none equal to the invalid ID. Clone
 * builds a new deck, passing each ID through the CardID copy constructor.
 */
using UnityEngine;
using System.Collections.Generic;

public sealed class Deck
{
    
    private List<CardID> cards = new List<CardID>();
    // Properties
    public List<CardID> Cards { get { return cards; } }

    public const int NumCardsInDeck = 40;
    public static CardID InvalidCardID = new CardID(0, false);

    public void Initialize(uint[] Cards)
    {
        foreach(uint card in Cards)
        {
            cards.Add(new CardID(card, false));
        }
    }
    private bool Verify()
    {
        if (cards.Count != NumCardsInDeck)
        {
            return false;
        }
        foreach (CardID card in cards)
        {
            if (card == InvalidCardID)
            {
                return false;
            }
        }
        return true;
    }

    public Deck Clone()
    {
        Deck deck = new Deck();
        foreach (CardID card in cards)
        {
            deck.cards.Add(new CardID(card));
        }
        return deck;
    }
}
