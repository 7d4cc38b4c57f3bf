using System.Collections.Generic;
using Alralin.Modules.StaticData.Types;

namespace Alralin.Modules.Data.interfaces
{
	/// <summary>
	/// One condition of an ability (activation or additional) with its numeric parameters
	/// ("x", "y", "z").
	/// </summary>
	public class AbilityConditionEntry
	{
		public AbilityConditionEntry(AbilityCondition type, Dictionary<string, int> parameters)
		{
			Type = type;
			Params = parameters;
		}

		public AbilityCondition Type { get; private set; }
		public Dictionary<string, int> Params { get; private set; }
	}

	/// <summary>
	/// One target of an ability with its parameters ("x", "y", "z", "a", "b", "leaveUnit").
	/// </summary>
	public class AbilityTargetEntry
	{
		public AbilityTargetEntry(AbilityTarget type, Dictionary<string, int> parameters)
		{
			Type = type;
			Params = parameters;
		}

		public AbilityTarget Type { get; private set; }
		public Dictionary<string, int> Params { get; private set; }
	}

	/// <summary>
	/// One effect of an ability with its parameters ("x", "y", "z", "a", "b").
	/// </summary>
	public class AbilityEffect
	{
		public AbilityEffect(AbilityEfficacy type, Dictionary<string, int> parameters)
		{
			Type = type;
			Params = parameters;
		}

		public AbilityEfficacy Type { get; private set; }
		public Dictionary<string, int> Params { get; private set; }
	}
}
