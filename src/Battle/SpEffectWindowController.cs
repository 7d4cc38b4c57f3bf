/*
 * Plays a full-screen special effect for abilities listed in MoveEffectDefine.SREffects and hides
 * part of the battle UI while it runs. Set loads the effect asset, spawns it under this object,
 * shows one of two backgrounds, and hides the character icons, unit UI and, if it was on, the
 * attack line. Update then waits for the spawned Animator to finish, undoes those changes and
 * destroys the instance. Callers poll IsEnd for completion.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

namespace Battle
{
    public class SpEffectWindowController : MonoBehaviour
    {
        private static readonly string ObjPath_BG_First = "kdm_eff_effectmotion_sr_first_00";
        private static readonly string ObjPath_BG_Second = "kdm_eff_effectmotion_sr_second_00";

        private GameObject m_Effect;
        private Animator m_EffAnim;
        private List<GameObject> m_HideObjects = new List<GameObject>();
        /// <summary>
        /// Whether the attack line was active when the effect started; only then is it hidden and
        /// later shown again.
        /// </summary>
        private bool m_IsOrgAttackLineActive;
        private GameObject m_AttackLineObject;
        private bool m_IsActive;

        /// <summary>
        /// Backgrounds keyed by the isFirst value passed to Set, so exactly one of the two is
        /// shown.
        /// </summary>
        private Dictionary<bool, GameObject> m_BackGround = new Dictionary<bool, GameObject>();

        private void Awake()
        {
            m_BackGround.Add(true,this.transform.FindChild( ObjPath_BG_First ).gameObject);
            m_BackGround.Add(false,this.transform.FindChild( ObjPath_BG_Second ).gameObject);
            m_HideObjects.Add(BattleObjects.Get(EObject.CharacterIconSelf));
            m_HideObjects.Add(BattleObjects.Get(EObject.CharacterIconOpponent));
            m_HideObjects.Add(BattleObjects.Get(EObject.UnitUI));
            m_AttackLineObject  = BattleObjects.Get(EObject.AttackLine);
        }

        /// <summary>
        /// Unity runs this only while the object is active, which Set turns on when an effect
        /// loads; deactivating here stops further checks.
        /// </summary>
        void Update()
        {
            if( m_EffAnim.IsAnimationEnd() )
            {
                this.gameObject.SetActive( false );
                m_IsActive = false;
                HideObject(true);
                UnityEngine.Object.Destroy( m_Effect );
            }
        }

        public bool IsEnd()
        {
            return ! m_IsActive;
        }

        public bool Check( int abilityId )
        {
            if( MoveEffectDefine.SREffects.ContainsKey( abilityId ) )
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an observable that emits the loaded effect after showing it. If the load yields
        /// null, the window stays inactive and IsEnd stays true, but null is still emitted. The
        /// ability id must be a key of SREffects, or the dictionary lookup throws; Check tests
        /// this.
        /// </summary>
        public IObservable<GameObject> Set( int abilityId, bool isFirst )
        {
            // An effect still playing is ended first, so its UI is restored and its instance destroyed.
            if( m_IsActive )
            {
                this.gameObject.SetActive( false );
                HideObject(true);
                UnityEngine.Object.Destroy( m_Effect );
            }

            m_IsActive = false;
            m_EffAnim  = null;
            m_Effect   = null;

            return ResourceManager<SpecialEffectResource.ERes, GameObject>.GetLoad( MoveEffectDefine.SREffects[abilityId].Movie )
                .SelectMany( effect =>
            {
                if( effect != null )
                {
                    this.gameObject.SetActive( true );
                    ChangeBackGround( isFirst );
                    m_Effect = UnityEx.CreateAddChild( this.gameObject, effect, false );
                    m_IsActive = true;
                    m_EffAnim = m_Effect.GetComponentInChildren<Animator>();

                    if( m_AttackLineObject != null )
                    {
                        // Saved before HideObject(false), so that HideObject(true) at the end
                        // restores the attack line only if it was on.
                        m_IsOrgAttackLineActive = m_AttackLineObject.activeSelf;
                    }
                    HideObject(false);
                }

                return Observable.Return( effect );
            });
        }

        private void ChangeBackGround(bool isFirst)
        {
            foreach( var window in m_BackGround )
            {
                window.Value.SetActive( ( window.Key == isFirst ) );
            }
        }

        //演出中は一部オブジェクトを表示しないようにしておく
        private void HideObject( bool isActive )
        {
            foreach(var hideObject in m_HideObjects)
            {
                hideObject.SetActive( isActive );
            }
            if( m_AttackLineObject != null && m_IsOrgAttackLineActive )
            {
               m_AttackLineObject.SetActive( isActive );
            }
 
        }
    }
}
