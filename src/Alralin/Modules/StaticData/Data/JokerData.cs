/*
 * Plain serializable record whose lowercase properties hold a joker's raw values; Joker's
 * constructor turns it into the read-only form. gauge is keyed by setting name, and level and
 * coefficient are per-level tables.
 */
#region --- Using Directives ---

using System.Collections.Generic;

#endregion

namespace Alralin.Modules.StaticData.Data
{
	[System.Serializable]
	public class JokerData
	{
		#region - Properties - 
		public int id { get; set; }
		public int customId{ get; set; }
		public string dbAbilityId{ get; set; }
		public string category{ get; set; }
		public string color{ get; set; }
		public int cp{ get; set; }
		public int abilityId{ get; set; }
		public Dictionary<string, float> gauge{ get; set; }
		public  int noHpInc { get; set; }
		public string cardTexture{ get; set; }
		public string afb{ get; set; }
		public string script{ get; set; }
		public string voice{ get; set; }
		public int rp{ get; set; }
		/// <summary>
		/// Joker exposes this list as LvUpExperiencePoint and coefficient as GaugeUpLvRate, both
		/// through read-only wrappers.
		/// </summary>
		public List<int> level { get; set; }
		public List<float> coefficient { get; set; }
		public int achievementVal1 { get; set; }
		public int achievementVal2{ get; set; }

		#endregion


		#region - Methods -

		public override string ToString()
		{
			return string.Format("[JokerData {0}, {1}, {2}]", id, customId, abilityId);
		}

		#endregion
	}
}
