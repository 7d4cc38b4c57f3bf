/*
 * Holds one side's starting seed, deck and turn. Initialize stores a clone of the given deck;
 * Param returns a copy of the struct, so changing its fields leaves the stored values alone, and
 * the turn is changed only through the write-only Turn property and read only through IsMyTurn.
 */
namespace Battle
{
	public sealed class BattleUserData
	{
		public struct InitParam
		{
			public int seed;
			public Deck deck;
			public Turn turn;
		}

		private InitParam m_param = new InitParam();

		public InitParam Param
		{
			get
			{
				return this.m_param;
			}

			private set
			{
				this.m_param.seed = value.seed;
				this.m_param.deck = value.deck.Clone();
				this.m_param.turn = value.turn;
			}
		}

		public int Seed
		{
			get
			{
				return this.Param.seed;
			}
		}

		public Deck Deck
		{
			get
			{
				return this.Param.deck;
			}
		}

		public Turn Turn
		{
			set
			{
				this.m_param.turn = value;
			}
		}

		public void Initialize(InitParam initParam)
		{
			this.Param = initParam;
		}

		public bool IsMyTurn(Turn turn)
		{
			return this.Param.turn == turn;
		}
	}
}
