/*
 * Plays a one-shot CP effect animation and reports its end. Activate stores an optional callback
 * and shows the object. Update hides the object and calls the callback once animator layer 0
 * finishes; OnDisable does the same if the object is deactivated mid-play, so the callback runs
 * once either way. IsEnd is true once play has ended.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Alralin.Modules.Managers;
using DG.Tweening;
using UnityEngine.Events;

namespace Battle
{
    /// <summary>
    /// CP消費/回復時のエフェクト再生制御
    /// </summary>
    /// 要望：CPパーティクルがエフェクト再生中に非表示化したい
    internal class CapacityPointEffectController : MonoBehaviour
    {
        public UnityAction onEnd;// エフェクト再生終了時に呼び出されるイベント

        public void Activate(UnityAction end)
        {
            this.onEnd = end;
            m_IsActive = true;
            gameObject.SetActive(true);
        }

        public bool IsEnd()
        {
            return !m_IsActive;
        }

        private Animator m_Anim;// エフェクト制御アニメーター
        private bool m_IsActive;

        private void Awake()
        {
            m_Anim = GetComponent<Animator>();
            m_IsActive = true;
        }

        void Update()
        {
            if (m_IsActive && m_Anim.IsAnimationEnd(0))
            {
                // アニメーション再生終了時
                m_IsActive = false;
                // m_IsActive is cleared before deactivating because SetActive(false) triggers
                // OnDisable, which would otherwise call onEnd a second time.
                this.gameObject.SetActive(false);
                if (this.onEnd != null)
                {
                    this.onEnd();
                }
            }
        }

        void OnDisable()
        {
            if (m_IsActive)
            {
                // アニメーション再生中に非アクティブ化された場合
                m_IsActive = false;
                this.gameObject.SetActive(false);
                if (this.onEnd != null)
                {
                    this.onEnd();
                }
            }
        }
    }
}
