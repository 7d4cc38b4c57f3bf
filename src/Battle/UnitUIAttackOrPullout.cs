/*
 * Attack and pullout buttons shown over a unit during a block. OnMoveCenter shows the panel and
 * picks which arrows appear, OnMoveUp and OnMoveDown play the idle pose for each choice, and
 * OnRelease and OnCancel put the panel back to Wait and hide it. OnEntryMoveUp and OnEntryMoveDown
 * play an entry animation and set m_IsEntryAnim. That flag blocks every other public call until
 * LateUpdate sees the animation end, runs the stored callback and hides the panel.
 */
#pragma warning disable 219
using UnityEngine;
using System.Collections.Generic;
using Battle.Server;

namespace Battle
{
    public class UnitUIAttackOrPullout : MonoBehaviour
    {
        private enum AnimState
        {
            Wait = 0,

            Attack,

            Pullout,

            AttackIdle,

            PulloutIdle,

            Num,
        }

        private static readonly string ObjPath_Attack_Arrow0 = "arrow_attack";

        private static readonly string ObjPath_Attack_Arrow1 = "arrow_attack (1)";

        private static readonly string ObjPath_Attack_Arrow2 = "arrow_attack (2)";

        private static readonly string ObjPath_Attack_Text = "ef_attack";

        private static readonly string ObjPath_Pullout_Arrow0 = "arrow_pullout";

        private static readonly string ObjPath_Pullout_Arrow1 = "arrow_pullout (1)";

        private static readonly string ObjPath_Pullout_Arrow2 = "arrow_pullout (2)";

        /// <summary>
        /// Animator state names indexed by AnimState, so the order must match that enum.
        /// </summary>
        private static readonly string[] AnimName = new string[]
        {
            "AttackOrPulllout",
            "AttackOrPulllout_Attack",
            "AttackOrPulllout_Pullout",
            "AttackOrPulllout_AttackIdle",
            "AttackOrPulllout_PulloutIdle",
        };

        private Animator m_Anim;

        /// <summary>
        /// Chosen when the panel is shown; while false, OnMoveUp plays nothing.
        /// </summary>
        private bool m_IsAttackView;

        /// <summary>
        /// True while an entry animation plays; it blocks OnMoveCenter, OnMoveUp, OnMoveDown,
        /// OnRelease and OnCancel.
        /// </summary>
        private bool m_IsEntryAnim;

        UnityEngine.Events.UnityAction entryCallBack;

        private List<GameObject> m_AttackObjects = new List<GameObject>();

        private List<GameObject> m_PullloutObjects = new List<GameObject>();

        void Awake()
        {
            m_Anim = transform.SafeGetComponent<Animator>();
            m_AttackObjects.Add(transform.FindChild(ObjPath_Attack_Arrow0).gameObject);
            m_AttackObjects.Add(transform.FindChild(ObjPath_Attack_Arrow1).gameObject);
            m_AttackObjects.Add(transform.FindChild(ObjPath_Attack_Arrow2).gameObject);
            m_AttackObjects.Add(transform.FindChild(ObjPath_Attack_Text).gameObject);
            m_PullloutObjects.Add(transform.FindChild(ObjPath_Pullout_Arrow0).gameObject);
            m_PullloutObjects.Add(transform.FindChild(ObjPath_Pullout_Arrow1).gameObject);
            m_PullloutObjects.Add(transform.FindChild(ObjPath_Pullout_Arrow2).gameObject);

            m_IsAttackView = true;
            m_IsEntryAnim = false;
            entryCallBack = null;
        }

        void LateUpdate()
        {
            if (m_IsEntryAnim && m_Anim.IsAnimationEnd())
            {
                // Cleared before the callback and OnRelease, so OnRelease can hide the panel. If
                // the callback starts a new entry, the flag is set again and OnRelease returns
                // without hiding.
                m_IsEntryAnim = false;

                if (entryCallBack != null)
                    entryCallBack();
                
                OnRelease();
            }
        }
        
        /// <summary>
        /// 中心に移動し、指定スキルの表示を行う
        /// </summary>
        public void OnMoveCenter(bool isAttackView)
        {
            if(m_IsEntryAnim)
                return;
            
            // 非アクティブ中であれば色々表示するモノ決める
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);

                m_IsAttackView = isAttackView;

                for (int i = 0, max = m_AttackObjects.Count; i < max; ++i)
                {
                    m_AttackObjects[i].SetActive(m_IsAttackView && SingletonMonoBehaviour<FunctionLockController>.Instance.UnitAttack);
                }
            }
            
            // Pullout arrows are refreshed on every call, whether or not the panel was already
            // shown, following FunctionLockController's evacuation setting.
            for (int i = 0; i < m_PullloutObjects.Count; ++i)
            {
                m_PullloutObjects[i].SetActive(SingletonMonoBehaviour<FunctionLockController>.Instance.UnitEvacuation);
            }

            m_Anim.Play(AnimName[(int)AnimState.Wait]);
        }

        /// <summary>
        /// アクションボタンを出す
        /// </summary>
        public void OnMoveUp()
        {
            if(m_IsEntryAnim)
                return;
            
            if (m_IsAttackView)
            {
                m_Anim.Play(AnimName[(int)AnimState.AttackIdle]);
            }
        }


        /// <summary>
        /// 撤退ボタンを出す
        /// </summary>
        public void OnMoveDown()
        {
            if(m_IsEntryAnim)
                return;
            
            m_Anim.Play(AnimName[(int)AnimState.PulloutIdle]);
        }

        /// <summary>
        /// ブロックを抜けた際に非表示
        /// </summary>
        public void OnRelease()
        {
            if(m_IsEntryAnim)
                return;
            
            // Nothing to hide when the panel is already inactive.
            if (!gameObject.activeSelf)
                return;

            m_Anim.Play(AnimName[(int)AnimState.Wait]);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// キャンセル時に収納
        /// </summary>
        public void OnCancel()
        {
            if(m_IsEntryAnim)
                return;
            
            if (!gameObject.activeSelf)
                return;

            m_Anim.Play(AnimName[(int)AnimState.Wait]);
            gameObject.SetActive(false);
        }

        /// <summary>
        /// ブロック時に攻撃アイコンを出す
        /// </summary>
        public void OnEntryMoveUp(UnityEngine.Events.UnityAction callback)
        {
            // Entry calls ignore m_IsEntryAnim and replace any stored callback. They also leave
            // m_IsAttackView and the arrow objects as they were.
            gameObject.SetActive(true);
            
            entryCallBack = callback;

            m_IsEntryAnim = true;

            m_Anim.Play(AnimName[(int)AnimState.Attack]);
        }
        
        /// <summary>
        /// ブロック時に撤退アイコンを出す
        /// </summary>
        public void OnEntryMoveDown(UnityEngine.Events.UnityAction callback)
        {
            gameObject.SetActive(true);
            
            entryCallBack = callback;

            m_IsEntryAnim = true;

            m_Anim.Play(AnimName[(int)AnimState.Pullout]);
        }
    }
}
