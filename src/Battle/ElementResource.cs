/*
 * Loads twenty hit, guard, overclock and ability-selection effect prefabs one after another
 * through the base loader, then groups them into four per-colour collections so callers can pick
 * an effect by kind and card colour. OnInitialize fills the base cache from the static path table
 * before it builds the collections, and the collections read that cache by key, so they exist only
 * once the whole coroutine has finished. GetCollectioin and GetElement only read m_PrefabPack,
 * whose fields are null until then.
 */
namespace Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using EType = ElementResource.EType;
	using ERes = ElementResource.ERes;

	public class ElementResource : ResourceManager<ERes, GameObject>
	{
		/// <summary>
		/// Filled by OnInitialize; each field stays null until the matching CreateElementObject
		/// call has run.
		/// </summary>
		public PrefabPack m_PrefabPack = new PrefabPack();

		/// <summary>
		/// Each value is an asset path and an asset name, which the base Load lowercases and passes
		/// to the asset loader. Every ERes below Num needs an entry here, since OnInitialize loads
		/// them all and a missing key throws. The _N rows use the same path and name as the _R rows
		/// of their group.
		/// </summary>
		private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
		{
			{ ERes.Effect_Hit_R , new string[] { "Prefabs/Battle/Effect/kdm_eff_hitnomal_r_00.prefab.asset", "kdm_eff_hitnomal_r_00" } } ,
			{ ERes.Effect_Hit_Y , new string[] { "Prefabs/Battle/Effect/kdm_eff_hitnomal_y_00.prefab.asset", "kdm_eff_hitnomal_y_00" } } ,
			{ ERes.Effect_Hit_B , new string[] { "Prefabs/Battle/Effect/kdm_eff_hitnomal_b_00.prefab.asset", "kdm_eff_hitnomal_b_00" } } ,
			{ ERes.Effect_Hit_G , new string[] { "Prefabs/Battle/Effect/kdm_eff_hitnomal_g_00.prefab.asset", "kdm_eff_hitnomal_g_00" } } ,
			{ ERes.Effect_Hit_N , new string[] { "Prefabs/Battle/Effect/kdm_eff_hitnomal_r_00.prefab.asset", "kdm_eff_hitnomal_r_00" } } ,

			{ ERes.Effect_Guard_R , new string[] { "Prefabs/Battle/Effect/kdm_eff_guard_r_00.prefab.asset", "kdm_eff_guard_r_00" } } ,
			{ ERes.Effect_Guard_Y , new string[] { "Prefabs/Battle/Effect/kdm_eff_guard_y_00.prefab.asset", "kdm_eff_guard_y_00" } } ,
			{ ERes.Effect_Guard_B , new string[] { "Prefabs/Battle/Effect/kdm_eff_guard_b_00.prefab.asset", "kdm_eff_guard_b_00" } } ,
			{ ERes.Effect_Guard_G , new string[] { "Prefabs/Battle/Effect/kdm_eff_guard_g_00.prefab.asset", "kdm_eff_guard_g_00" } } ,
			{ ERes.Effect_Guard_N , new string[] { "Prefabs/Battle/Effect/kdm_eff_guard_r_00.prefab.asset", "kdm_eff_guard_r_00" } } ,

			{ ERes.Effect_OverClock_R , new string[] { "Prefabs/Battle/Effect/kdm_eff_action_r_01.prefab.asset", "kdm_eff_action_r_01" } } ,
			{ ERes.Effect_OverClock_Y , new string[] { "Prefabs/Battle/Effect/kdm_eff_action_y_01.prefab.asset", "kdm_eff_action_y_01" } } ,
			{ ERes.Effect_OverClock_B , new string[] { "Prefabs/Battle/Effect/kdm_eff_action_b_01.prefab.asset", "kdm_eff_action_b_01" } } ,
			{ ERes.Effect_OverClock_G , new string[] { "Prefabs/Battle/Effect/kdm_eff_action_g_01.prefab.asset", "kdm_eff_action_g_01" } } ,
			{ ERes.Effect_OverClock_N , new string[] { "Prefabs/Battle/Effect/kdm_eff_action_r_01.prefab.asset", "kdm_eff_action_r_01" } } ,

			{ ERes.Effect_SpNoElementAbilitySelected_R , new string[] { "Prefabs/Battle/Effect/kdm_eff_protection_r_00.prefab.asset", "kdm_eff_protection_r_00" } } ,
			{ ERes.Effect_SpNoElementAbilitySelected_Y , new string[] { "Prefabs/Battle/Effect/kdm_eff_protection_y_00.prefab.asset", "kdm_eff_protection_y_00" } } ,
			{ ERes.Effect_SpNoElementAbilitySelected_B , new string[] { "Prefabs/Battle/Effect/kdm_eff_protection_b_00.prefab.asset", "kdm_eff_protection_b_00" } } ,
			{ ERes.Effect_SpNoElementAbilitySelected_G , new string[] { "Prefabs/Battle/Effect/kdm_eff_protection_g_00.prefab.asset", "kdm_eff_protection_g_00" } } ,
			{ ERes.Effect_SpNoElementAbilitySelected_N , new string[] { "Prefabs/Battle/Effect/kdm_eff_protection_r_00.prefab.asset", "kdm_eff_protection_r_00" } } ,
		};

		/// <summary>
		/// The paths are copied into the base table first, since Load looks keys up there; SetPath
		/// uses Dictionary.Add, so a second run of this method throws on the repeated keys.
		/// </summary>
		protected override IEnumerator OnInitialize()
		{
			SetPath( Path );

			// Relies on ERes being contiguous from Effect_Hit_R with Num last, so a value placed
			// after Num is never loaded. Each load is awaited before the next starts, so the
			// twenty requests run one at a time.
			for( ERes i = ERes.Effect_Hit_R; i < ERes.Num; ++i )
			{
				yield return Load( i ).StartAsCoroutine();
			}

			// Runs only after every load has emitted, because CreateElementObject reads m_Prefabs
			// by key and a key that was never stored throws KeyNotFoundException.
			m_PrefabPack.Hit = CreateElementObject(
				ERes.Effect_Hit_R ,
				ERes.Effect_Hit_Y ,
				ERes.Effect_Hit_B ,
				ERes.Effect_Hit_G ,
				ERes.Effect_Hit_N
				);

			m_PrefabPack.Blcok = CreateElementObject(
				ERes.Effect_Guard_R,
				ERes.Effect_Guard_Y,
				ERes.Effect_Guard_B,
				ERes.Effect_Guard_G, 
				ERes.Effect_Guard_N
				);

			m_PrefabPack.OverClock = CreateElementObject(
				ERes.Effect_OverClock_R,
				ERes.Effect_OverClock_Y,
				ERes.Effect_OverClock_B,
				ERes.Effect_OverClock_G, 
				ERes.Effect_OverClock_N
				);

			m_PrefabPack.SpNoElementAbilitySelected = CreateElementObject(
				ERes.Effect_SpNoElementAbilitySelected_R ,
				ERes.Effect_SpNoElementAbilitySelected_Y ,
				ERes.Effect_SpNoElementAbilitySelected_B ,
				ERes.Effect_SpNoElementAbilitySelected_G ,
				ERes.Effect_SpNoElementAbilitySelected_N
				);

			yield break;
		}

		/// <summary>
		/// Arguments come in fixed order red, yellow, blue, green, colourless; for the Hit call, r
		/// is Effect_Hit_R and n is Effect_Hit_N.
		/// </summary>
		General.ElementGameObjectCollection CreateElementObject(  ERes r, ERes y, ERes b, ERes g, ERes n )
		{
			var res = new General.ElementGameObjectCollection();
			res.Set(Alralin.Modules.StaticData.Types.CardColor.Red, m_Prefabs[r] );
			res.Set(Alralin.Modules.StaticData.Types.CardColor.Yellow, m_Prefabs[y] );
			res.Set(Alralin.Modules.StaticData.Types.CardColor.Blue, m_Prefabs[b] );
			res.Set(Alralin.Modules.StaticData.Types.CardColor.Green, m_Prefabs[g] );
			res.Set(Alralin.Modules.StaticData.Types.CardColor.Colorless, m_Prefabs[n] );
			return res;
		}

		/// <summary>
		/// Returns the stored collection field itself; an EType not listed below gives null, as
		/// does any kind asked for before initialisation has set it.
		/// </summary>
		public General.ElementGameObjectCollection GetCollectioin( EType type )
		{
			switch( type )
			{
				case EType.Hit:
					{
						return m_PrefabPack.Hit;
					}
				case EType.Blcok:
					{
						return m_PrefabPack.Blcok;
					}
				case EType.OverClock:
					{
						return m_PrefabPack.OverClock;
					}
				case EType.SpNoElementAbilitySelected:
					{
						return m_PrefabPack.SpNoElementAbilitySelected;
					}
			}
			return null;
		}

		/// <summary>
		/// Same switch as GetCollectioin but resolved down to one prefab; unlike it, this throws
		/// NullReferenceException if called before OnInitialize has set the collection, while an
		/// unmatched EType gives null.
		/// </summary>
		public GameObject GetElement( EType type, Alralin.Modules.StaticData.Types.CardColor elem )
		{
			switch( type )
			{
				case EType.Hit:
					{
						return m_PrefabPack.Hit.GetObjectByElemnt( elem );
					}
				case EType.Blcok:
					{
						return m_PrefabPack.Blcok.GetObjectByElemnt( elem );
					}
				case EType.OverClock:
					{
						return m_PrefabPack.OverClock.GetObjectByElemnt( elem );
					}
				case EType.SpNoElementAbilitySelected:
					{
						return m_PrefabPack.SpNoElementAbilitySelected.GetObjectByElemnt( elem );
					}
			}
			return null;
		}

		public class PrefabPack
		{
			public General.ElementGameObjectCollection Hit;
			public General.ElementGameObjectCollection Blcok;
			public General.ElementGameObjectCollection OverClock;
			public General.ElementGameObjectCollection SpNoElementAbilitySelected;
		}

		/// <summary>
		/// Grouped in blocks of five in colour order R, Y, B, G, N, matching the arguments of
		/// CreateElementObject; Num bounds the load loop, so it must stay last.
		/// </summary>
		public enum ERes
		{
			Effect_Hit_R,
			Effect_Hit_Y,
			Effect_Hit_B,
			Effect_Hit_G,
			Effect_Hit_N,

			Effect_Guard_R,
			Effect_Guard_Y,
			Effect_Guard_B,
			Effect_Guard_G,
			Effect_Guard_N,

			Effect_OverClock_R,
			Effect_OverClock_Y,
			Effect_OverClock_B,
			Effect_OverClock_G,
			Effect_OverClock_N,

			Effect_SpNoElementAbilitySelected_R,
			Effect_SpNoElementAbilitySelected_Y,
			Effect_SpNoElementAbilitySelected_B,
			Effect_SpNoElementAbilitySelected_G,
			Effect_SpNoElementAbilitySelected_N,

			Num,
		}

		/// <summary>
		/// Selects one field of PrefabPack in GetCollectioin and GetElement; it has no numeric link
		/// to ERes.
		/// </summary>
		public enum EType
		{
			Hit,
			Blcok,
			OverClock,
			SpNoElementAbilitySelected,
		}
	}
}
