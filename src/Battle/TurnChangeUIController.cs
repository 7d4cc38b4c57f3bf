/*
 * Shows a turn-change banner for the player moving in each turn slot, applying character image
 * materials loaded from each player's agent id. Init runs once; it finds the banner objects under
 * Direction and keys them by Turn. SetFinalRound destroys those objects and puts the
 * DirectionFinal variants under the same keys. SetTurn activates one banner, keeps its Animator
 * for IsDirectionEnd and plays the turn-change sound, and OnEnd hides everything. SetTurn has to
 * run before IsDirectionEnd.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    public class TurnChangeUIController : MonoBehaviour
    {
        private static readonly string ObjPath_Cp       = "cp/cp_01";
        private static readonly string ObjPath_CpShadow = "cpshadow/cp_01_shadow";
        private static readonly string ObjPath_DirectionFinal = "DirectionFinal";
        private static readonly string FolderPath_Bustup = "Resources/Textures/Charactor/bustup/0{0}/atlas_bustup_0{0}_00_00/";
        private static readonly string ResPath_Material  = "atlas_bustup_0{0}_00_00";
        private Animator m_Anim;
        private Dictionary<Turn, GameObject> m_Direction = new Dictionary<Turn, GameObject>();
        private bool isInit = false;

        /// <summary>
        /// Chooses the banner by who moves in the slot. If the local player goes first, Turn.First
        /// maps to ..._self_first and Turn.Second to ..._opp_second. If they go second, the maps
        /// are ..._opp_first and ..._self_second.
        /// </summary>
        private string GetObjPath(Turn turn)
        {
            return turn == Turn.First
                ? "Direction/effect_TurnChange_" + GetTurnPath(BattleContext.Instance.UserDataSelf.Param.turn) + "_first(Clone)"
                : "Direction/effect_TurnChange_" + GetTurnPath(BattleContext.Instance.UserDataSelf.Param.turn == Turn.First ? Turn.Second : Turn.First) + "_second(Clone)";
        }

        /// <summary>
        /// Uses the same mapping as GetObjPath, but for the final-round objects with the _fin
        /// suffix.
        /// </summary>
        private string GetFinalObjPath(Turn turn)
        {
            return turn == Turn.First
                ? "DirectionFinal/effect_TurnChange_" + GetTurnPath(BattleContext.Instance.UserDataSelf.Param.turn) + "_first_fin(Clone)"
                : "DirectionFinal/effect_TurnChange_" + GetTurnPath(BattleContext.Instance.UserDataSelf.Param.turn == Turn.First ? Turn.Second : Turn.First) + "_second_fin(Clone)";
        }
        private string GetTurnPath(Turn turn)
        {
            return turn == Turn.First ? "self" : "opp";
        }

        /// <summary>
        /// Starts hidden; SetTurn and SetFinalRound activate the object again.
        /// </summary>
        void Start()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The isInit guard keeps the first lookup on repeated calls; adding the same Turn key a
        /// second time would throw.
        /// </summary>
        public void Init()
        {
            if( isInit )
            {
                return;
            }

            bool isFirst      = BattleContext.Instance.UserDataSelf.Param.turn == Turn.First;
            //自分ターンの画像取得
            var first         = this.transform.FindChild( GetObjPath(Turn.First) ).gameObject;
            SetTexture( first, BattleContext.Instance.GetPlayer(isFirst).PlayerInfo.AgentId );
            m_Direction.Add( Turn.First, first );
            //敵ターンの画像取得
            var second = this.transform.FindChild( GetObjPath(Turn.Second) ).gameObject;
            SetTexture( second, BattleContext.Instance.GetPlayer( ! isFirst ).PlayerInfo.AgentId );
            m_Direction.Add( Turn.Second, second );

            isInit = true;
        }

        /// <summary>
        /// Builds the asset path from the agent id, lower-cases it and appends ".asset". Agent 12
        /// gives the material atlas_bustup_012_00_00 in
        /// resources/textures/charactor/bustup/012/atlas_bustup_012_00_00/atlas_bustup_012_00_00.mat.asset.
        /// The material is applied to the cp and cp shadow images when the asynchronous load emits,
        /// and the subscription is bound to this component with AddTo.
        /// </summary>
        private void SetTexture( GameObject obj, int agentId )
        {
            var materialName = string.Format(ResPath_Material, agentId);
            var assetPath = string.Format(FolderPath_Bustup, agentId) + materialName +".mat";
            assetPath = assetPath.ToLower() + ".asset";
            SingletonMonoBehaviour<AssetLoader>.Instance.GetSubAsset<Material>(assetPath, AssetNameUtil.GetAssetName(assetPath), materialName).Subscribe(material =>
            {
                obj.transform.FindChild( ObjPath_Cp ).GetComponent<Image>().material = material;
                obj.transform.FindChild( ObjPath_CpShadow ).GetComponent<Image>().material = material;
            }).AddTo(this);
        }

        /// <summary>
        /// Needs Init or SetFinalRound to have filled the dictionary first.
        /// </summary>
        public void SetTurn( Turn turn )
        {
            this.gameObject.SetActive( true );
            m_Direction[turn].SetActive( true );
            m_Anim = m_Direction[turn].GetComponent<Animator>();
            SEManager<BattleSEManager.CueId>.Instance.Play( BattleSEManager.CueId.kTurnChange );
        }

        /// <summary>
        /// Replaces the normal banners with the final-round ones under the same keys, so later
        /// SetTurn calls show these. A later Init does nothing, because isInit stays true.
        /// </summary>
        public void SetFinalRound()
        {
            bool isFirst      = BattleContext.Instance.UserDataSelf.Param.turn == Turn.First;
            //通常の各ビルボードを削除
            foreach(var direction in m_Direction)
            {
                UnityEngine.Object.Destroy( direction.Value );
            }
            m_Direction.Clear();

            this.gameObject.SetActive( true );
            this.transform.FindChild( ObjPath_DirectionFinal ).gameObject.SetActive( true );
            //自分ターンの画像取得
            var first         = this.transform.FindChild( GetFinalObjPath(Turn.First) ).gameObject;
            SetTexture( first, BattleContext.Instance.GetPlayer(isFirst).PlayerInfo.AgentId );
            m_Direction.Add( Turn.First, first );
            //敵ターンの画像取得
            var second = this.transform.FindChild( GetFinalObjPath(Turn.Second) ).gameObject;
            SetTexture( second, BattleContext.Instance.GetPlayer( ! isFirst ).PlayerInfo.AgentId );
            m_Direction.Add( Turn.Second, second );
        }

        public void OnEnd()
        {
            foreach(var direction in m_Direction)
            {
                direction.Value.SetActive( false );
            }
            this.gameObject.SetActive( false );
        }

        /// <summary>
        /// Valid only after SetTurn has stored an Animator.
        /// </summary>
        public bool IsDirectionEnd()
        {
            return m_Anim.IsAnimationEnd();
        }
    }
}
