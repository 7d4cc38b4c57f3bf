/*
 * Shows one deck as a cell in a deck-select list and lets it be chosen. Initialize stores the
 * scene controller and position, then SetData fills in the title, the agent icon (loaded
 * asynchronously), a total shown in m_TextDob, and colored bars sized by how many cards of each
 * element the deck has. Any shortfall below the valid deck size is drawn as a black bar. A click
 * selects the deck only when it passes the regulation check; failing decks show the m_Unusable
 * overlay and play the NG sound, and IsUsable reads that overlay.
 */
using Alralin.Modules.StaticData.Types;
using DeckEdit;
using General;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace DeckSelect
{
    public class DeckSelectCell : MonoBehaviour
    {
        #region field
        [Tooltip("デッキタイトル")]
        [SerializeField]
        private Text m_DeckTitle = default;
        [SerializeField, Tooltip("エージェントアイコン")]
        private Image m_AgentIcon = default;
        [SerializeField, Tooltip("Dob")]
        private Text m_TextDob = default;
        [Tooltip("カラーバー")]
        [SerializeField]
        private GameObject m_ColorBar = default;
        [Tooltip("カラーバーエリア")]
        [SerializeField]
        private GameObject m_ColorBarArea = default;
        [SerializeField, Tooltip("ボタン")]
        private Button m_Button = default;

        [Tooltip("使用できないデッキ")]
        [SerializeField]
        private GameObject m_Unusable = default;

        [Tooltip("ボタンリスナー")]
        [SerializeField]
        private CommonButtonSEListener m_ButtonListener = default;

        private DeckSelectController m_SceneController = default;
        #endregion

        #region property
        public UserDeckData deckData { get; private set; }
        public int posIndex { get; private set; }
        #endregion

        /// <summary>初期化</summary>
        public IEnumerator Initialize(UserDeckData data, DeckSelectController controller, int pos)
        {
            m_SceneController = controller;
            posIndex = pos;
            yield return SetData(data);
        }

        /// <summary>デッキデータセット</summary>
        public IEnumerator SetData(UserDeckData data)
        {
            deckData = data;
            m_DeckTitle.text = data.DeckName;
            var agentInfo = UserDataManager.Instance.m_PossesionAgentManager.posessionAgentInfos.GetAgentInfo(data.agentID);
            // The coroutine waits here until the icon sprite has loaded, so the later steps run
            // after the icon is set.
            yield return DeckEditHelper.LoadSpriteAsObservable(DeckList.DeckListDefine.deckListIconFilePath, agentInfo.agentDeckListIconFileName)
                .StartAsCoroutine(
                sprite =>
                {
                    m_AgentIcon.sprite = sprite;
                });
            var jop = DeckEditHelper.GetJokerJop(data.agentID, data.customID);
            // Each entry adds its card op times its count, then jop is added once. Example: op 3
            // with count 2 and op 1 with count 3, plus jop 5, gives 6+3+5=14.
            var dob = data.DeckCardInfos.Sum(info => DeckEditHelper.GetCardOp(info.UserCard.CardId) * info.PossesionCount) + jop;
            m_TextDob.text = dob.ToString();

            // Adds one bar per element key, with its width set by that element's card count.
            var structures = m_SceneController.GetCardStructureDictionay(data);
            foreach (var structure in structures)
            {
                Color barColor = DeckEditDefine.GetCardElementColor(structure.Key);
                SetColorBar(structure.Value, barColor);
            }
            // カードの数が足りなかったら、黒色のバーで表示
            var carTotalAmount = structures.Select(structure => structure.Value).Sum();
            // Example: if the counts add up to 5 fewer than the valid deck size, one black bar of
            // width 5 is added, so the bars still fill the area.
            if (carTotalAmount < DeckEditDefine.VALID_CARD_COUNT_IN_DECK)
            {
                SetColorBar((DeckEditDefine.VALID_CARD_COUNT_IN_DECK - carTotalAmount), Color.black);
            }

            // The regulation is checked again on each click, against the current deckData.
            m_Button.OnClickAsObservable().Subscribe(_ =>
            {
                // 選択不可の場合は、キャンセル
                if (IsOkDeckRegulation())
                {
                    GameDataManager.Instance.AgentId = deckData.agentID;
                    GameDataManager.Instance.DeckId = deckData.deckID;
                    m_SceneController.SelectDeck(deckData.deckID);
                }
            }).AddTo(this);

            // デッキレギュレーションの内容が不適合の場合は選択できないようにする
            if (!IsOkDeckRegulation())
            {
                // The overlay marks the cell as unusable; IsUsable reads this same state.
                m_Unusable.SetActive(true);
                m_ButtonListener.ChangeCueIdDecide(CommonSEManager.CueId.kNG);
            }
        }

        /// <summary>使用可能なデッキかどうか</summary>
        public bool IsUsable()
        {
            // The overlay's active state is the single record of whether this deck can be chosen.
            return !m_Unusable.activeSelf;
        }

        #region Private Functions

        /// <summary>カラーバー生成</summary>
        /// <param name="amount">量</param>
        /// <param name="barColor">色</param>
        private void SetColorBar(int amount, Color barColor)
        {
            GameObject go = m_ColorBarArea.CreateAddChild(m_ColorBar, true);
            go.GetComponent<Image>().color = barColor;

            // 横幅調整
            float maxWidth = go.GetComponent<LayoutElement>().preferredWidth;
            // Width is the prefab's preferred width scaled by amount over the valid deck size; for
            // example, a bar for a quarter of that size gets a quarter of the width.
            go.GetComponent<LayoutElement>().preferredWidth = maxWidth * ((float)amount / DeckEditDefine.VALID_CARD_COUNT_IN_DECK);
        }

        /// <summary>レギュレーションに合致しているかどうか</summary>
        private bool IsOkDeckRegulation()
        {
            // Delegates entirely to the deck's own IsValid result.
            return deckData.Deck.IsValid;
        }

        #endregion
    }
}
