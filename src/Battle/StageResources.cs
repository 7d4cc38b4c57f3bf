/*
 * Registers nine prefabs assigned in the inspector, the main, self and opponent fields and the
 * stage each in first and second variants plus StartDirection, in the base cache under their ERes
 * keys, without loading any asset.
 */
namespace Battle
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using ERes = StageResources.ERes;

	public class StageResources : ResourceManager<ERes, GameObject>
	{
		[SerializeField]
		PrefabPack m_PrefabPack = new PrefabPack();

		protected override IEnumerator OnInitialize()
		{
			// Every ERes below Num is added here, so Get works for each of them once initialised;
			// Dictionary.Add throws on a second run, and an unassigned field is stored as null.
			m_Prefabs.Add( ERes.MainField_First, m_PrefabPack.m_MainField_First );
			m_Prefabs.Add( ERes.MainField_Second, m_PrefabPack.m_MainField_Second );
			m_Prefabs.Add( ERes.SelfField_First, m_PrefabPack.m_SelfField_First );
			m_Prefabs.Add( ERes.SelfField_Second, m_PrefabPack.m_SelfField_Second );
			m_Prefabs.Add( ERes.OpponentField_First, m_PrefabPack.m_OpponentField_First );
			m_Prefabs.Add( ERes.OpponentField_Second, m_PrefabPack.m_OpponentField_Second );
			m_Prefabs.Add( ERes.Stage_First, m_PrefabPack.m_Stage_First );
			m_Prefabs.Add( ERes.Stage_Second, m_PrefabPack.m_Stage_Second );
			m_Prefabs.Add( ERes.StartDirection, m_PrefabPack.m_StartDirection );

			yield break;
		}

		[Serializable]
		public class PrefabPack
		{
			public GameObject m_MainField_First;
			public GameObject m_MainField_Second;
			public GameObject m_SelfField_First;
			public GameObject m_SelfField_Second;
			public GameObject m_OpponentField_First;
			public GameObject m_OpponentField_Second;
			public GameObject m_Stage_First;
			public GameObject m_Stage_Second;

			public GameObject m_StartDirection;
		}

		public enum ERes
		{
			MainField_First,
			MainField_Second ,
			SelfField_First,
			SelfField_Second,
			OpponentField_First,
			OpponentField_Second,
			Stage_First,
			Stage_Second,
			StartDirection,
			Num,
		}
	}

}
