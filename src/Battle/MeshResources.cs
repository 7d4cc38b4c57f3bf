/*
 * Takes three unit meshes assigned in the inspector and registers them in the base cache under
 * their ERes keys, with no asset loading.
 */
namespace Battle
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using ERes = MeshResources.ERes;

	public class MeshResources : ResourceManager<ERes, Mesh>
	{
		[SerializeField]
		PrefabPack m_PrefabPack = new PrefabPack();

		protected override IEnumerator OnInitialize()
		{
			// Dictionary.Add throws if this runs a second time; an unassigned field is stored as
			// null rather than skipped.
			m_Prefabs.Add( ERes.Unit_Lv1_Mesh, m_PrefabPack.Unit_Lv1_Mesh );
			m_Prefabs.Add( ERes.Unit_Lv2_Mesh, m_PrefabPack.Unit_Lv2_Mesh );
			m_Prefabs.Add( ERes.Unit_Lv3_Mesh, m_PrefabPack.Unit_Lv3_Mesh );

			yield break;
		}

		[Serializable]
		public class PrefabPack
		{
			public Mesh Unit_Lv1_Mesh;
			public Mesh Unit_Lv2_Mesh;
			public Mesh Unit_Lv3_Mesh;
		}

		public enum ERes
		{
			Unit_Lv1_Mesh,
			Unit_Lv2_Mesh,
			Unit_Lv3_Mesh,
			Num,
		}
	}

}
