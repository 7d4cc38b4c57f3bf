/*
 * Loads six unit frame textures, a default, a gold one and one each for red, yellow, blue and
 * green, one after another into the base cache during initialisation.
 */
namespace Battle
{
	using System.Collections;
	using System.Collections.Generic;
	using UniRx;
	using UnityEngine;
	using UnityEngine.UI;

	using ERes = TextureResources.ERes;

	public class TextureResources : ResourceManager<ERes, Texture>
	{
		/// <summary>
		/// Colour frames are numbered 01 to 04 in the asset names, in the order red, yellow, blue,
		/// green.
		/// </summary>
		private static readonly Dictionary<ERes, string[]> Path = new Dictionary<ERes, string[]>()
		{
			{ ERes.UnitFrame_Default , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_df_00.tga.asset", "kdm_te_unit_frame_df_00" } } ,
			{ ERes.UnitFrame_Gold , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_gl_00.tga.asset", "kdm_te_unit_frame_gl_00" } } ,
			{ ERes.UnitFrame_Elem_Red , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_em_01.tga.asset", "kdm_te_unit_frame_em_01" } } ,
			{ ERes.UnitFrame_Elem_Yellow , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_em_02.tga.asset", "kdm_te_unit_frame_em_02" } } ,
			{ ERes.UnitFrame_Elem_Blue , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_em_03.tga.asset", "kdm_te_unit_frame_em_03" } } ,
			{ ERes.UnitFrame_Elem_Green , new string[] { "Resources/Textures/Units/kdm_te_unit_frame_em_04.tga.asset", "kdm_te_unit_frame_em_04" } } ,
		};

		protected override IEnumerator OnInitialize()
		{
			SetPath( Path );
			// Awaits each load before starting the next; the loop covers UnitFrame_Default up to
			// Num, so every value in that range needs a Path entry and Num must stay last.
			for( ERes i = ERes.UnitFrame_Default; i < ERes.Num; ++i )
			{
				yield return Load( i ).StartAsCoroutine();
			}

			yield break;
		}

		public enum ERes
		{
			UnitFrame_Default,
			UnitFrame_Gold,
			UnitFrame_Elem_Red,
			UnitFrame_Elem_Yellow,
			UnitFrame_Elem_Blue,
			UnitFrame_Elem_Green,
			Num,
		}
	}
}
