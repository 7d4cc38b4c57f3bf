/*
 * Runs the replay menu tab. It tracks the skip (fast-forward) and tab-open flags, shows the skip
 * button that matches the current state, plays the tab in or out animation and leaves for the
 * Terminal scene when the replay ends. Awake finds the children, starts with skip off and plays
 * the tab-in animation. The toggles flip each flag through the same Change methods.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using General;

namespace Battle.Replay
{
    public class ReplayMenuController : MonoBehaviour
    {
        private static readonly string ObjPath_SkipFastFoward = "ReplayTab/replaytab_base/Button_FastFoward";
        private static readonly string ObjPath_SkipToNormal = "ReplayTab/replaytab_base/Button_ToNormal";
        
        private static readonly string ObjPath_MenuTab = "ReplayTab";
        private static readonly int AnimHash_TabIn = Animator.StringToHash("ReplayTab_In");
        private static readonly int AnimHash_TabOut = Animator.StringToHash("ReplayTab_Out");


        /// <summary>
        /// Keyed by skip state: true holds the return-to-normal button, shown while skipping, and
        /// false holds the fast-forward button, shown otherwise.
        /// </summary>
        private Dictionary<bool, GameObject> m_SkipButtons = new Dictionary<bool, GameObject>();

        private Animator m_TabAnim;

        private bool m_IsSkip;

        private bool m_IsTabOpen;

        public bool IsSkip { get { return m_IsSkip; } }

        public bool IsTabOpen { get { return m_IsTabOpen; } }

        public void Awake()
        {
            m_TabAnim = transform.FindChild(ObjPath_MenuTab).GetComponent<Animator>();
            m_SkipButtons.Add(true, transform.FindChild(ObjPath_SkipToNormal).gameObject);
            m_SkipButtons.Add(false, transform.FindChild(ObjPath_SkipFastFoward).gameObject);

            ChangeSkip(false);
            ChangeTabOpen(true);
        }

        public void ToggleSkip()
        {
            ChangeSkip(!m_IsSkip);
        }

        private void ChangeSkip(bool isSkip)
        {
            m_IsSkip = isSkip;
            m_SkipButtons[true].SetActive(m_IsSkip);
            m_SkipButtons[false].SetActive(!m_IsSkip);
        }

        public void ToggleTabOpen()
        {
            ChangeTabOpen(!m_IsTabOpen);
        }

        private void ChangeTabOpen(bool isOpen)
        {
            m_IsTabOpen = isOpen;
            // The state flag is set before the animation is chosen, so IsTabOpen already reports
            // the new state while the animation plays.
            m_TabAnim.Play(m_IsTabOpen ? AnimHash_TabIn : AnimHash_TabOut);
        }

        public void OnReplayEnd()
        {
            // TerminalMode 0 loads at once. Otherwise, if IsFadeClear is true, the screen fades
            // out over 0.2 seconds and then loads; if not, it loads at once.
            if (GameDataManager.Instance.TerminalMode == 0)
            {
                Battle.BattleSceneManager.Instance.LoadScene("Terminal");
            }
            else if (FadeManager.Instance.IsFadeClear())
            {
                // フェードアウト終わってから戻る
                FadeManager.Instance.FadeOut(0.2f, () => { Battle.BattleSceneManager.Instance.LoadScene("Terminal"); });
            }
            else
            {
                Battle.BattleSceneManager.Instance.LoadScene("Terminal");
            }
        }
    }
}
