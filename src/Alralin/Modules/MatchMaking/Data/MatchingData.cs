/*
 * Describes a matchmaking result read from JSON: whether the match is against a CPU, and a
 * behaviour naming the group joined, plus an expansion that carries a wait time and further
 * groups.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Alralin.Modules.MatchMaking.Data
{
	[Serializable]
	public class MatchingResult
	{
		[JsonProperty(PropertyName = "isCpu")]
		public bool IsCpu { get; private set; }
		[JsonProperty(PropertyName = "behavior")]
		public MatchingBehavior Behavior { get; private set; }

	}
	[Serializable]
	public class MatchingBehavior
	{
		[JsonProperty(PropertyName = "group")]
		public string GroupId { get; private set; }
		[JsonProperty(PropertyName = "expansion")]
		public MatchingResultExpansion Expansion { get; private set; }

		public override string ToString()
		{
			return string.Format("[Matching Group:{0}, Expansion:{1}]", GroupId, Expansion);
		}
	}
	[Serializable]
	public class MatchingResultExpansion
	{
		[JsonProperty(PropertyName = "waitTime")]
		public float Time { get; private set; }
		[JsonProperty(PropertyName = "groups")]
		public List<string> Groups { get; private set; }

		public override string ToString()
		{
			// Prints only how many groups there are, not their names, and needs Groups to be
			// non-null when called.
			return string.Format("[Time:{0}, Groups:{1}]", Time, Groups.Count);
		}
	}
}
