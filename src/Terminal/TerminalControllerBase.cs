/*
 * Abstract base for each terminal screen, driven by TerminalController. Setup runs once as a
 * coroutine at load and Hide follows. On each transition the controller assigns SubMode, calls
 * Disp and then Initialize, and the outgoing screen's Out plays exit animations whose window
 * animator the controller waits on. Subclasses supply Setup, Initialize and the back-button
 * behaviour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Alralin.Modules.Managers;
using DeckEdit;

namespace Terminal
{
    /// <summary>
    /// ターミナルのコントローラ基礎クラス
    /// </summary>
    public abstract class TerminalControllerBase : MonoBehaviour
    {
        /// <summary>戻るボタン</summary>
        [SerializeField, Tooltip("戻るボタン")]
        private Button m_BackButton = null;
        
        /// <summary>現在の状態：ウィンドウ系</summary>
        [SerializeField, Tooltip("アニメーター：ウィンドウ系")]
        private Animator m_AnimWindow = null;
        /// <summary>
        /// Exposed so TerminalController can wait for the window out animation before swapping
        /// screens.
        /// </summary>
        public Animator AnimWindow { get { return m_AnimWindow; } }

        /// <summary>現在の状態：ボタン系</summary>
        [SerializeField, Tooltip("アニメーター：ボタン系")]
        private Animator m_AnimButton = null;

        /// <summary>初期化済みフラグ</summary>
        protected bool m_IsInitialized = false;

        /// <summary>サブ画面モード</summary>
        public eSubMode SubMode { get; set; }

        // Start is called before the first frame update
        void Start()
        {

        }

        /// <summary>
        /// 状態を画面に反映し表示する
        /// </summary>
        public void Disp()
        {
            // The back button is optional. Unity's bool conversion skips this block when the
            // reference is unassigned or destroyed.
            if(m_BackButton)
            {
                // Listeners are cleared first because Disp runs on every visit. Without this, each
                // press would call OnClickBack once per earlier visit.
                m_BackButton.onClick.RemoveAllListeners();
                m_BackButton.onClick.AddListener(() => { Debug.Log("OnClickBackBase"); OnClickBack(); });
            }

            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// 画面非表示
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// 出て行くアニメーションを掛ける
        /// </summary>
        public void Out()
        {
            // Both animators must be assigned and must contain the state names defined in
            // TerminalDefine.
            m_AnimWindow.Play(TerminalDefine.ANIM_NAME_WINDOW_OUT);
            m_AnimButton.Play(TerminalDefine.ANIM_NAME_BUTTON_OUT);
        }

        /// <summary>
        /// 戻るボタンの操作可否
        /// </summary>
        /// <param name="isEnable">可否</param>
        public void SetEnableBack(bool isEnable)
        {
            m_BackButton.interactable = isEnable;
        }

        /// <summary>
        /// The controller awaits each screen's Setup in sequence before hiding them all.
        /// Implementations can use m_IsInitialized to make repeat calls do nothing.
        /// </summary>
        public abstract IEnumerator Setup();

        /// <summary>
        /// 初期化
        /// </summary>
        public abstract void Initialize();

        /// <summary>
        /// 戻るボタンを押したときの処理
        /// 処理方法が変わるので継承先で記述してください
        /// </summary>
        public abstract void OnClickBack();
    }
}
