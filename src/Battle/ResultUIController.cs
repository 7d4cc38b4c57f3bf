/*
 * Shows the win or lose banner for the local player. OnStart loads the matching resource and
 * instantiates it as a child. It then dresses the banner's bust-up images with materials for the
 * player's agent and keeps the animator so Update can latch IsEnd when the animation finishes. On
 * a loss SetTexture also loads a greyscale material for the shadow and grey images.
 */
using UnityEngine;
using UniRx;
using DG.Tweening;
using UnityEngine.UI;
using System;

namespace Battle
{
    public class ResultUIController : MonoBehaviour
    {
        // バストアップのパス名
        private static readonly string ObjPath_Chara = "cp/cp_01";
        private static readonly string ObjPath_Gray = "cp/cp_01_02";
        private static readonly string ObjPath_Shadow = "cpshadow/cp_01_shadow";

        // バストアップのフォルダパス
        private static readonly string FolderPath_Bustup = "Resources/Textures/Charactor/bustup/0{0}/atlas_bustup_0{0}_00_00/";
        private static readonly string ResPath_Material = "atlas_bustup_0{0}_00_00";
        private static readonly string ResPath_MaterialGray = "atlas_bustup_0{0}_00_00_greyscale";

        private Animator m_Anim;
        private bool m_IsEnd;

        public void OnStart( Result state )
        {
            m_IsEnd = false;

            BattleResource.ERes erces = BattleResource.ERes.UI_BattleWin;

            // Any result other than Lose shows the win banner, while SetTexture treats only Win as
            // a win.
            if( state == Result.Lose )
            {
                erces = BattleResource.ERes.UI_BattleLose;
            }

            ResourceManager<BattleResource.ERes, GameObject>.GetLoad(erces)
            .Subscribe( 
               res =>
               { 
                   // 自身の子としてインスタンス化する.
                   var obj = UnityEx.CreateAddChild(gameObject, res);

                   SetTexture(obj, SingletonMonoBehaviour<BattleContext>.Instance.PlayerSelf.PlayerInfo.AgentId, state == Result.Win);

                   m_Anim = obj.SafeGetComponent<Animator>();

                   gameObject.SetActive(true);
               })
            .AddTo(this);
        }

        void Update()
        {
            if (m_Anim != null && m_IsEnd == false)
            {
                if (m_Anim.IsAnimationEnd())
                {
                    m_IsEnd = true;
                }
            }
        }

        public bool IsEnd()
        {
            return m_IsEnd;
        }

		/// <summary>
		/// 立ち情報の設定
		/// </summary>
		/// <param name="obj">ウィンドウの親</param>
		/// <param name="agentId">キャラID</param>
		/// <param name="isWin">勝利表示かどうか</param>
		private void SetTexture(GameObject obj , int agentId , bool isWin)
		{
			string folderPath = string.Format(FolderPath_Bustup, ( agentId ));
			string resPath = string.Format(ResPath_Material, ( agentId ));
			string resPath_Gray = string.Format(ResPath_MaterialGray, ( agentId ) );

			string path = (folderPath + resPath + ".mat.asset").ToLower();
			string name = resPath.ToLower();
			SingletonMonoBehaviour<AssetLoader>.Instance.GetSubAsset<Material>( path, AssetNameUtil.GetAssetName( path ), name ).Subscribe(
				material =>
				{
					// Each image's sprite is cleared before the atlas material is assigned.
					obj.transform.FindChild( ObjPath_Chara ).GetComponent<Image>().sprite = null;
					obj.transform.FindChild( ObjPath_Chara ).GetComponent<Image>().material = material;

					obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().sprite = null;
					obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().material = material;

					// 勝利時はグレーテクスチャなしのモノを設定
					if( isWin == true )
					{
						obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().sprite = null;
						obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().material = material;
					}
				}
				).AddTo( this );

			// On a loss the greyscale material is loaded separately and assigned to the shadow and
			// grey images when it arrives.
			if( isWin == false )
			{
				string path_Gray = (folderPath + resPath_Gray + ".mat.asset").ToLower();
				string name_Gray = resPath_Gray.ToLower();
				SingletonMonoBehaviour<AssetLoader>.Instance.GetSubAsset<Material>( path_Gray, AssetNameUtil.GetAssetName( path_Gray ), name_Gray ).Subscribe(
					material =>
					{
						obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().sprite = null;
						obj.transform.FindChild( ObjPath_Shadow ).GetComponent<Image>().material = material;

						obj.transform.FindChild( ObjPath_Gray ).GetComponent<Image>().sprite = null;
						obj.transform.FindChild( ObjPath_Gray ).GetComponent<Image>().material = material;
					}
					).AddTo( this );
			}
		}
    }
}
