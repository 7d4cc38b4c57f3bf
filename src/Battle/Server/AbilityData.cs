/*
 * Holds one shared game constant, set to 2, which is static readonly and so fixed once the class
 * is initialized.
 */
#region man_Ability_EditStart

#endregion man_Ability_EditStart

namespace Battle.Server
{
	namespace Ability
	{
		public class AbilityData
		{
			/// <summary>
			/// ウィルス進化後の残り寿命
			/// </summary>
			public static readonly int DefaultVirusLifeSpan = 2;
		}
	}
}
