/*
 * Fills the grid with one prefab cell per deck, pads it with empty cells up to the editable slot
 * count, then appends lock cells up to the display count. The deck cells are kept apart so their
 * usability can be queried, and UnLoad destroys every created cell before a scene change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

namespace DeckSelect
{
    public class DeckSelectGridManager : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("シーンコントローラー")]
        DeckSelectController m_SceneController;
        [SerializeField]
        [Tooltip("グリッド")]
        GridLayoutGroup m_Grid;
        [Tooltip("セルプレハブ")]
        [SerializeField]
        GameObject m_Cell;
        [SerializeField]
        [Tooltip("空セルプレハブ")]
        GameObject m_EmptyCell;
        [Tooltip("ロックセルプレハブ")]
        [SerializeField]
        GameObject m_LockCell;

        /// <summary>
        /// Holds only real deck cells, in deck list order; usability queries scan only this list.
        /// </summary>
        List<DeckSelectCell> m_DeckCellList = new List<DeckSelectCell>();
        /// <summary>
        /// Holds the empty and lock cells as plain GameObjects so that UnLoad can destroy them as
        /// well.
        /// </summary>
        List<GameObject> m_AtherCellList = new List<GameObject>();

        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <param name="i_DeckDataList"></param>
        public void Initialize(List<DeckEdit.UserDeckData> i_DeckDataList)
        {
            int pos = 0;
            foreach (var deckData in i_DeckDataList)
            {
                GameObject cell = UnityEx.CreateAddChild(m_Grid.gameObject, m_Cell);

                m_DeckCellList.Add(cell.GetComponent<DeckSelectCell>());

                // Each cell's initialization coroutine starts here and is not awaited; its
                // subscription is tied to this grid's lifetime.
                Observable
                    .FromCoroutine(() => cell.GetComponent<DeckSelectCell>().Initialize(deckData, m_SceneController, pos))
                    .Subscribe()
                    .AddTo(this);

                pos++;
            }

            // Example: 3 decks give 4 empty cells (3 + 4 = 7). With 7 or more decks no empty cells
            // are added.
            if (m_DeckCellList.Count < DeckSelectDefine.EDITABLE_DECK_NUM)
            {
                while (m_DeckCellList.Count + m_AtherCellList.Count < DeckSelectDefine.EDITABLE_DECK_NUM)
                {
                    GameObject cell = UnityEx.CreateAddChild(m_Grid.gameObject, m_EmptyCell);
                    m_AtherCellList.Add(cell);
                }
            }

            // Runs DISP_DECK_NUM - EDITABLE_DECK_NUM times, i.e. 2 lock cells, whatever the deck
            // count.
            for (int i = DeckSelectDefine.DISP_DECK_NUM - DeckSelectDefine.EDITABLE_DECK_NUM; i > 0; i--)
            {
                GameObject cell = UnityEx.CreateAddChild(m_Grid.gameObject, m_LockCell);
                m_AtherCellList.Add(cell);
            }
        }

        public void UnLoad()
        {
            // Deck cells are components, so their GameObjects are destroyed; the other list
            // already holds GameObjects.
            m_DeckCellList.ForEach(cell => Destroy(cell.gameObject));
            m_AtherCellList.ForEach(cell => Destroy(cell));

            m_DeckCellList.Clear();
            m_AtherCellList.Clear();    
        }

        /// <summary>
        /// 使用可能なデッキがあるかどうか
        /// </summary>
        /// <returns></returns>
        public bool IsUsableDeck()
        {
            foreach (var cell in m_DeckCellList)
            {
                if (cell.IsUsable())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 使用可能な一番若い番号を持つデッキのindexを取得する
        /// </summary>
        /// <returns></returns>
        public int GetPosIndexUsableDeck()
        {
            // Scans in grid order and returns the posIndex of the first usable cell, or -1 when no
            // cell is usable or the grid is empty.
            foreach(var cell in m_DeckCellList)
            {
                if(cell.IsUsable())
                {
                    return cell.posIndex;
                }
            }

            return -1;
        }
    }
}
