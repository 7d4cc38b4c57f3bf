/*
 * Wraps each dummy deck in an initialized Deck and adds it to a static list. GetDeck returns a
 * deck by index.
 */
using System;
using System.Collections.Generic;

public sealed class UserData
{
	private UserData()
	{
		//デックリストを作成
		uint[][] decks = DummyDecks.GetDummyDecks();
		foreach (var deck in decks)
		{
			var d = new Deck();
			d.Initialize(deck);
			Decks.Add(d);
		}
	}

	//デックデータ
	static List<Deck> Decks = new List<Deck>();

	//公開インターフェース
	public Deck GetDeck(int index)
	{
		// An index outside the list returns null instead of throwing. For example, index 3 with
		// three decks returns null.
		if (0 <= index && index < Decks.Count)
		{ 
			return Decks[index]; 
		}
		
		return null;
	}
}
