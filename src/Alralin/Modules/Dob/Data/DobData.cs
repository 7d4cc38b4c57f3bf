using System.Collections.Generic;

namespace Alralin.Modules.Dob.Data
{
	// We need strong typing, so create a custom type for the Dictionary
	public class CardDop : Dictionary<int, int>
	{
	}
	
	/// <summary>
	/// Special character id mapped to ability id to value, as built by GetJokersJop.
	/// </summary>
	public class JokerJop : Dictionary<int, Dictionary<int, int>>
	{
	}
}
