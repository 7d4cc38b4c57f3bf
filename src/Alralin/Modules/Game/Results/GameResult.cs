/*
 * Groups a game's AP result, joker result and win flag with its reward. The reward is stored as a
 * MageReward for JSON and exposed as IReward.
 */
using Newtonsoft.Json;
using Dortario.Utils.Logger;

using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Reward.Data;

namespace Alralin.Modules.Game.Results
{
	public class GameResult : IGameResult
	{

		[JsonProperty(PropertyName = "ap")]
		public ApResult ApResult { get; private set; }

		[JsonProperty(PropertyName = "joker")]
		public JokerResult JokerResult { get; private set; }

		[JsonProperty(PropertyName = "won")]
		public bool Won { get; private set; }

		/// <summary>
		/// The private field is what gets serialized under "reward", not the Reward property, so
		/// the concrete MageReward type is preserved.
		/// </summary>
		[JsonProperty(PropertyName = "reward")]
		private MageReward reward;

		[JsonIgnore]
		public IReward Reward
		{
			get
			{
				return reward;
			}
			set
			{
				// Only MageReward values are stored. Assigning null or any other IReward leaves
				// the previous reward unchanged.
				MageReward mageReward = value as MageReward;
				if (mageReward != null)
				{
					this.reward = mageReward;
				}
			}
		}

	}
}
