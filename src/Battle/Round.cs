/*
 * Tracks battle progress as a round number and whose turn it is. It starts at round 1 on First,
 * and the final round is 10. Each Progress call moves First to Second. From Second it advances the
 * round and goes back to First, so two calls make one round.
 */
using System;

namespace Battle
{
#pragma warning disable 618
    /// <summary>
    /// 進行度を表します
    /// 
    /// 現在のターン
    /// </summary>
    [Obsolete("use ProgressInfo")]
    public sealed class Round
    {
        /// <summary>
        /// ラウンド
        /// 2回で１ターンを表記する
        /// </summary>
        private uint roundNum;

        /// <summary>
        /// 現在のターン
        /// </summary>
        private Turn turn;

        /// <summary>
        /// 最終ターン
        /// </summary>
        private uint finalRound;

        public Round()
        {
            this.roundNum = 1;
            this.finalRound = 10;
            this.turn = Battle.Turn.First;
        }

        public uint RoundNum
        {
            get { return this.roundNum; }
        }

        public Turn Turn
        {
            get { return this.turn; }
        }

        public void Progress()
        {
            if (this.turn == Battle.Turn.First)
            {
                this.turn = Battle.Turn.Second;                
            }
            else
            {
                this.roundNum++;
                this.turn = Battle.Turn.First;
            }
        }

        /// <summary>
        /// Becomes true only after round 10 has fully passed. For example, after 20 Progress calls
        /// roundNum is 11, and 11 &gt; 10.
        /// </summary>
        public bool IsFinalRoundEnd()
        {
            return this.roundNum > this.finalRound;
        }
    }
}
#pragma warning restore
