namespace General
{
	#region その他
	// エージェント精鍛値ID
	public enum AgentRankId
	{
		/// <summary>
		/// Ranks rise with the value, from NONE at 0 up to JK, so larger numbers compare as higher
		/// ranks.
		/// </summary>
		NONE,	// NONE
		D5,		// D5
		D4,		// D4
		D3,		// D3
		D2,		// D2
		D1,		// D1
		C5,		// C5
		C4,		// C4
		C3,		// C3
		C2,		// C2
		C1,		// C1
		B5,		// B5
		B4,		// B4
		B3,		// B3
		B2,		// B2
		B1,		// B1
		A5,		// A5
		A4,		// A4
		A3,		// A3
		A2,		// A2
		A1,		// A1
		S5,		// S5
		S4,		// S4
		S3,		// S3
		S2,		// S2
		S1,		// S1
		SS5,	// SS5
		SS4,	// SS4
		SS3,	// SS3
		SS2,	// SS2
		SS1,	// SS1
		J,		// J
		Q,		// Q
		K,		// K
		ACE,	// A
        JK,     // JOKER
		/// <summary>
		/// Num is set equal to JK, the top rank, rather than to a count; looping up to Num
		/// inclusive covers every rank.
		/// </summary>
		Num = JK,
	}

		// デッキの構築状態enum(Copy from  Alralin.Modules.Data.Types)
	public enum DeckRegulationState{
		#region
		/// <summary>
		/// Ok is 0; every other value names a reason the deck fails its build rules.
		/// </summary>
		Ok,
		CardSumCountLess,	// カードの総数が少ない
		CardSumCountOver,	// カードの総数がオーバー
		CardNotHave,		// カードを所有していない
		#endregion
	}
	#endregion
}
