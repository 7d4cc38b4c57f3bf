/*
 * Shows a single unstable-connection banner for either the local player or the opponent. SetMyView
 * and SetRivalView store their flag and call CheckState, which picks one state. ChangeState
 * applies that state by switching the object on or off, setting the text and moving the banner.
 * Awake runs the check with both flags false, so the banner starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Battle
{
    /// <summary>
    /// 通信状態のビューワー
    /// </summary>
    public class ConnectionStateViewer : MonoBehaviour
    {
        /// <summary>
        /// Viewの種類
        /// </summary>
        private enum State
        {
            None,
            My,
            Rival
        }

        private static readonly string Text_My = "通信が不安定です。";
        private static readonly string Text_Rival = "通信が不安定です。";

        private static readonly string ObjPath_Text = "textline/Text";

        /// <summary>
        /// Anchored positions: the local player's banner sits 300 units below the anchor point and
        /// the opponent's banner 350 above it.
        /// </summary>
        private static readonly Vector2 Pos_My = new Vector2(0, -300);
        private static readonly Vector2 Pos_Rival = new Vector2(0, 350);
        
        private bool m_IsMyView;
        private bool m_IsRivalView;

        private Text m_Text;
        private RectTransform m_RectTransform;

        //--------------------------------------------------------------------------

        private void Awake()
        {
            m_Text = transform.FindChild(ObjPath_Text).GetComponent<Text>();
            m_RectTransform = GetComponent<RectTransform>();
            // Both flags are still false here, so this hides the banner until a setter turns it
            // on.
            CheckState();
        }

        /// <summary>
        /// 自分の送信状態を切り替える
        /// </summary>
        /// <param name="value">表示状態</param>
        public void SetMyView(bool value)
        {
            m_IsMyView = value;
            CheckState();
        }

        /// <summary>
        /// 相手の送信状態を切り替える
        /// </summary>
        /// <param name="value">表示状態</param>
        public void SetRivalView(bool value)
        {
            m_IsRivalView = value;
            CheckState();
        }

        /// <summary>
        /// ステートのチェック
        /// </summary>
        private void CheckState()
        {
            // The local flag wins when both are set; the opponent banner appears only while the
            // local flag is false.
            if (m_IsMyView)
            {
                ChangeState(State.My);
            }
            else if (m_IsRivalView)
            {
                ChangeState(State.Rival);
            }
            else
            {
                ChangeState(State.None);
            }
        }

        /// <summary>
        /// ステートの変更
        /// </summary>
        /// <param name="state">変更するStateステート</param>
        private void ChangeState(State state)
        {
            switch (state)
            {
                case State.None:
                    // Only the object is switched off; the flags stay as set, and a later setter
                    // shows the banner again.
                    gameObject.SetActive(false);
                    break;
                case State.My:
                    gameObject.SetActive(true);
                    m_Text.text = Text_My;
                    m_RectTransform.anchoredPosition = Pos_My;
                    break;
                case State.Rival:
                    gameObject.SetActive(true);
                    m_Text.text = Text_Rival;
                    m_RectTransform.anchoredPosition = Pos_Rival;
                    break;
            }
        }
    }
}
