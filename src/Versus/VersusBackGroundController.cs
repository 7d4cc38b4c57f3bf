/*
 * Controls the versus background. Two animators are held still from Awake until PlayInAnimation
 * enables them together. SetFirst shows one object list and hides the other based on the player's
 * turn order, and PlayOutAnimation plays each animator's out state.
 */
using DeckEdit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

namespace Versus
{
    public class VersusBackGroundController : MonoBehaviour
    {
        #region フィールド

        [SerializeField, Tooltip("アニメーター")]
        private Animator m_Animator;

        [SerializeField, Tooltip("アニメーター")]
        private Animator m_AnimatorAdd;

        [SerializeField, Tooltip("プレイヤー先攻時表示するオブジェクトリスト")]
        private List<GameObject> m_FirstList = new List<GameObject>();

        [SerializeField, Tooltip("プレイヤー後攻時表示するオブジェクトリスト")]
        private List<GameObject> m_SecondList = new List<GameObject>();
        #endregion フィールド


        #region パブリックメソッド

        /// <summary>
        /// アニメーションを実行させないように調整
        /// </summary>
        private void Awake()
        {
            // Disabling both here keeps the In animation from starting before PlayInAnimation is
            // called.
            m_Animator.enabled = false;
            m_AnimatorAdd.enabled = false;
        }

        /// <summary>
        /// 自分が先攻化どうか
        /// </summary>
        public void SetFirst(bool i_IsFirst)
        {
            foreach (var first in m_FirstList)
            {
                // プレイヤーと同様のフラグ
                first.SetActive(i_IsFirst);
            }
            // Second-turn objects get the inverse flag: when i_IsFirst is false they are shown and
            // the first list is hidden.
            foreach (var second in m_SecondList)
            {
                second.SetActive(!i_IsFirst);
            }
        }

        /// <summary>
        /// アニメーション開始(In)
        /// </summary>
        public void PlayInAnimation()
        {
            // アニメーション再生
            m_Animator.enabled = true;
            m_AnimatorAdd.enabled = true;
        }

        /// <summary>
        /// アニメーション開始(Out)
        /// </summary>
        public void PlayOutAnimation()
        {
            // Play jumps each animator straight to its named out state.
            m_Animator.Play(VersusDefine.OUT_ANIMATION_BG);
            m_AnimatorAdd.Play(VersusDefine.OUT_ANIMATION_BG_ADD);
        }
        #endregion パブリックメソッド
    }
}
