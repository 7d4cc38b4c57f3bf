/*
 * Wraps three independent System.Random streams for battle use: a general one and one each for
 * self and opponent shuffles. SetSeed reseeds all three with one seed, so each sequence repeats
 * for a given seed and the two shuffle streams match draw for draw; drawing from one stream never
 * moves another. Before SetSeed the streams use default seeds and Initialized is false.
 */
using System;
using Random = System.Random;

namespace Battle
{
	/// <summary>
	/// バトル用Randomクラス
	/// </summary>
	public class BattleRandom : SingletonMonoBehaviour<BattleRandom>
	{
		private Random random = new Random();
		private Random selfShuffleRandom = new Random();
		private Random opponentShuffleRandom = new Random();
		private bool isInitialized;

		public bool Initialized { get { return this.isInitialized; } }
		public int Seed { get; private set; }

		public void SetSeed(int seed)
		{
			this.isInitialized = true;
			this.Seed = seed;
			this.random = new Random(seed);
			this.selfShuffleRandom = new Random(seed);
			this.opponentShuffleRandom = new Random(seed);
		}

		public int Next()
		{
			return this.random.Next();
		}

		public int Next(int maxValue)
		{
			return this.random.Next(maxValue);
		}

		/// <summary>
		/// Result lies in [minValue, maxValue), as with System.Random.
		/// </summary>
		public int Next(int minValue, int maxValue)
		{
			return this.random.Next(minValue, maxValue);
		}

		public int SelfShuffleNext()
		{
			return this.selfShuffleRandom.Next();
		}

		public int OpponentShuffleNext()
		{
			return this.opponentShuffleRandom.Next();
		}
	}
}
