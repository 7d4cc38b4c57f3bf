/*
 * Loads four unit materials, an active and a not-active version for the model and for the frame,
 * one after another into the base cache during initialisation, so Get can later return them
 * synchronously.
 */
namespace Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using ERes = MaterialResources.ERes;

	public class MaterialResources : ResourceManager<ERes, Material>
	{
		private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
		{
			{ ERes.Unit_Model_Active , new string[] { "Model/Units/Materials/kdm_mt_unit_00.mat.asset", "kdm_mt_unit_00" } } ,
			{ ERes.Unit_Model_NotActive , new string[] { "Model/Units/Materials/kdm_mt_unit_00_notActive.mat.asset", "kdm_mt_unit_00_notActive" } } ,
			{ ERes.Unit_Frame_Active , new string[] { "Model/Units/Materials/kdm_mt_unit_frame_00.mat.asset", "kdm_mt_unit_frame_00" } } ,
			{ ERes.Unit_Frame_NotActive , new string[] { "Model/Units/Materials/kdm_mt_unit_frame_00_notActive.mat.asset", "kdm_mt_unit_frame_00_notActive" } } ,
		};

		protected override IEnumerator OnInitialize()
		{
			SetPath( Path );

			// Each load is awaited in turn; every value below Num must have a Path entry or the
			// lookup in Load throws.
			for( ERes i = ERes.Unit_Model_Active; i < ERes.Num; ++i )
			{
				yield return Load( i ).StartAsCoroutine();
			}

			yield break;
		}

		public enum ERes
		{
			Unit_Model_Active,
			Unit_Model_NotActive,
			Unit_Frame_Active,
			Unit_Frame_NotActive,
			Num,
		}
	}
}
