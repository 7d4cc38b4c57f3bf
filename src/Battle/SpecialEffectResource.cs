/*
 * Registers the asset paths of ability effects without loading any of them, so each effect is
 * fetched on first request through the base GetLoad, which loads it and caches it in m_Prefabs,
 * and returns the cached prefab on later requests. Until a key has been loaded this way, the
 * synchronous Get finds no entry and throws. Effect_ and SR_ entries are registered side by side
 * in one table.
 */
namespace Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using ERes = SpecialEffectResource.ERes;

	public class SpecialEffectResource : ResourceManager<ERes, GameObject>
	{
		/// <summary>
		/// Effect_ and SR_ rows for the same ability share an asset name but come from different
		/// folders, so they load as separate assets. Dummy points at the same asset as
		/// Effect_Earthquake.
		/// </summary>
		private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
		{
			{ ERes.Dummy , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_earthquake_comon_00.prefab.asset", "kdm_eff_earthquake_comon_00" } } ,
			{ ERes.Effect_Earthquake , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_earthquake_comon_00.prefab.asset", "kdm_eff_earthquake_comon_00" } } ,
			{ ERes.Effect_Hellfire , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_hellfire_00.prefab.asset", "kdm_eff_hellfire_00" } } ,
			{ ERes.Effect_Machinegun , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_machinegun_comon_00.prefab.asset", "kdm_eff_machinegun_comon_00" } } ,
			{ ERes.Effect_Thunder , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_thunder_comon_00.prefab.asset", "kdm_eff_thunder_comon_00" } } ,
			{ ERes.Effect_Thunderbolt , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_thunderbolt_00.prefab.asset", "kdm_eff_thunderbolt_00" } } ,
			{ ERes.Effect_Amuletfire , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_amuletfire_00.prefab.asset", "kdm_eff_amuletfire_00" } } ,
			{ ERes.Effect_Deathsickle , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_deathsickle_00.prefab.asset", "kdm_eff_deathsickle_00" } } ,
			{ ERes.Effect_Misfortune , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_misfortune_00.prefab.asset", "kdm_eff_misfortune_00" } } ,
			{ ERes.Effect_Grandsword , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_grandsword_00.prefab.asset", "kdm_eff_grandsword_00" } } ,
			{ ERes.Effect_Strongbow , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_strongbow_00.prefab.asset", "kdm_eff_strongbow_00" } } ,
			{ ERes.Effect_Swordmaster , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_swordmaster_00.prefab.asset", "kdm_eff_swordmaster_00" } } ,
			{ ERes.Effect_Helljudgement , new string[] { "Prefabs/Battle/Effect/Ability/kdm_eff_helljudgement_00.prefab.asset", "kdm_eff_helljudgement_00" } } ,

			{ ERes.SR_Hellfire , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_hellfire_00.prefab.asset", "kdm_eff_hellfire_00" } } ,
			{ ERes.SR_Grandsword , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_grandsword_00.prefab.asset", "kdm_eff_grandsword_00" } } ,
			{ ERes.SR_Thunderbolt , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_thunderbolt_00.prefab.asset", "kdm_eff_thunderbolt_00" } } ,
			{ ERes.SR_Deathsickle , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_deathsickle_00.prefab.asset", "kdm_eff_deathsickle_00" } } ,
			{ ERes.SR_Helljudgement , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_helljudgement_00.prefab.asset", "kdm_eff_helljudgement_00" } } ,
			{ ERes.SR_Swordmaster , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_swordmaster_00.prefab.asset", "kdm_eff_swordmaster_00" } } ,
			{ ERes.SR_Amuletfire , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_amuletfire_00.prefab.asset", "kdm_eff_amuletfire_00" } } ,

			{ ERes.SR_Misfortune , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_misfortune_00.prefab.asset", "kdm_eff_misfortune_00" } } ,
			{ ERes.SR_Flyattack , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_flyattack_00.prefab.asset", "kdm_eff_flyattack_00" } } ,
			{ ERes.SR_Swordofkusanagi , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_swordofkusanagi_00.prefab.asset", "kdm_eff_swordofkusanagi_00" } } ,
			{ ERes.SR_Godshine , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_godshine_00.prefab.asset", "kdm_eff_godshine_00" } } ,
			{ ERes.SR_Tidalwave , new string[] { "Prefabs/Battle/Effect/Ability/SR/kdm_eff_tidalwave_00.prefab.asset", "kdm_eff_tidalwave_00" } } ,
		};

		/// <summary>
		/// Only copies the table into the base Path; before this has run, GetLoad on any key throws
		/// KeyNotFoundException from the path lookup.
		/// </summary>
		protected override IEnumerator OnInitialize()
		{
			// Dictionary.Add inside SetPath throws if this method runs twice.
			SetPath( Path );

			yield break;
		}

		/// <summary>
		/// Only values with a Path entry can be loaded; Num has none, so GetLoad(Num) throws.
		/// </summary>
		public enum ERes
		{
			/// <summary>
			/// Takes index zero, so a request with default(ERes) loads the earthquake asset rather
			/// than failing.
			/// </summary>
			Dummy,
			Effect_Earthquake,
			Effect_Hellfire,
			Effect_Machinegun,
			Effect_Thunder,
			Effect_Thunderbolt,
			Effect_Amuletfire,
			Effect_Deathsickle,
			Effect_Misfortune,
			Effect_Grandsword,
			Effect_Strongbow,
			Effect_Swordmaster,
			Effect_Helljudgement,
			/// <summary>
			/// SR_ values follow Effect_Helljudgement; Flyattack, Swordofkusanagi, Godshine and
			/// Tidalwave exist only as SR_, while Earthquake, Machinegun, Thunder and Strongbow
			/// exist only as Effect_.
			/// </summary>
			SR_Hellfire,
			SR_Grandsword,
			SR_Thunderbolt,
			SR_Deathsickle,
			SR_Helljudgement,
			SR_Swordmaster,
			SR_Amuletfire,
			SR_Misfortune,
			SR_Flyattack,
			SR_Swordofkusanagi,
			SR_Godshine,
			SR_Tidalwave,
			Num,
		}
	}
}
