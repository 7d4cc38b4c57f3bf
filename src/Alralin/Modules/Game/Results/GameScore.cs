/*
 * Holds a numeric score and a letter grade. SetRank turns an eTotalRank value into the grade
 * string, and until they are set, Score is 0 and Rank is null.
 */
using Newtonsoft.Json;
using Dortario.Utils.Logger;

using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Game.Results
{
	public class GameScore : IGameScore
	{

		public GameScore() {}

		public int Score { get; private set; }
        public string Rank { get; private set; }

		public void SetScore(int score)
		{
			Score = score;
		}

		public void SetRank(Result.ResultDefine.eTotalRank rank)
		{
			string rankLetter = "D";
			// Each listed rank maps to its letter form, e.g. B_PLUS gives "B+". Any value not
			// listed falls through to "D".
			switch(rank)
			{
				case Result.ResultDefine.eTotalRank.C_MINUS:  rankLetter = "C-"; break;
				case Result.ResultDefine.eTotalRank.C_PLUS:   rankLetter = "C+"; break;
				case Result.ResultDefine.eTotalRank.B_MINUS:  rankLetter = "B-"; break;
				case Result.ResultDefine.eTotalRank.B_PLUS:   rankLetter = "B+"; break;
				case Result.ResultDefine.eTotalRank.A_MINUS:  rankLetter = "A-"; break;
				case Result.ResultDefine.eTotalRank.A_PLUS:   rankLetter = "A+"; break;
				case Result.ResultDefine.eTotalRank.S:        rankLetter = "S"; break;
				default:   rankLetter = "D"; break;
			}
			this.Rank = rankLetter;
		}

		public override string ToString()
		{
			// The grade shown is the Rank string, so it prints empty before SetRank is called.
			return  string.Format("[GameScore Score:{0}, Grade:{1}]", Score, Rank);
		}
	}
}                        
