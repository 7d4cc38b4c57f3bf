/*
 * Mutable AI description. The copy constructor takes the id, name and script name from any
 * read-only AI info.
 */
using Alralin.Modules.Data.Enums;

namespace General
{
	public class AIInfo : IReadonlyAIInfo
	{
		public AIInfo()
		{
		}

		public AIInfo( IReadonlyAIInfo info )
		{
			this.Id = info.Id;
			this.Name = info.Name;
			this.ScriptName = info.ScriptName;
		}

		public int Id { get; set; }
		public string Name { get; set; }
		public string ScriptName { get; set; }
	}
}
