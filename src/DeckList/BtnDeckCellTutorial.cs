/*
 * Fills a tutorial deck button from the first deck cell of the scene's DeckGridManager. It copies
 * that cell's title and date text and draws one colored bar per entry of the deck's card
 * composition. If there is no grid manager or no cell, the texts stay as in the prefab and no bars
 * are created.
 */
using UnityEngine;
using UnityEngine.UI;
using General;
using DeckEdit;

namespace DeckList
{
    public class BtnDeckCellTutorial : MonoBehaviour
    {
        [SerializeField] private Text m_TxtName;
        [SerializeField] private Text m_TxtDOB;

        [SerializeField] private GameObject colorBar;
        [SerializeField] private GameObject colorBarArea;

        void Start()
        {
            var deckGridManager = GameObject.FindObjectOfType<DeckGridManager>();
            if (deckGridManager == null)
            {
                return;
            }

            var cellList = deckGridManager.GetDeckCells();
            if (cellList.Count > 0)
            {
                m_TxtName.text = cellList[0].DeckTitle.text;
                m_TxtDOB.text = cellList[0].DOBText.text;

                var deckData = cellList[0].deckData;
                var dicCardState = SingletonMonoBehaviour<DeckListController>.Instance.GetCardStructureDictionay(deckData);
                foreach(var state in dicCardState)
                {
                    var color = DeckEditDefine.GetCardElementColor(state.Key);
                    SetColorBar(state.Value, color);
                }
            }
        }

        private void SetColorBar(int amount, Color barColor)
        {
            var bar = colorBarArea.CreateAddChild(colorBar);
            bar.GetComponent<Image>().color = barColor;
            var beforeWidth = bar.GetComponent<LayoutElement>().preferredWidth;
            // Scales the prefab's preferred width by amount out of 40, using float division so
            // small counts are not truncated to zero; for example, a width of 200 and an amount of
            // 10 give 200 * (10 / 40f) = 50.
            bar.GetComponent<LayoutElement>().preferredWidth = beforeWidth * (amount / 40f);
        }
    }
}
