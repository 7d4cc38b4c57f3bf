/*
 * Lists sample decks for the player to choose from. Initialize loads the sample deck data, creates
 * one cell per entry with dragging turned off, and builds each cell's deck from the sample's
 * agent, ability, name and card ids. Tapping a cell records its deck in DeckData and passes the
 * agent id to the callback, while cancel passes INVALID_DECK_ID instead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using System.Collections;
using DeckEdit;
using UniRx;
using System;

namespace DeckList
{
    /// <summary>
    /// サンプルデッキ選択ウインドウ
    /// </summary>
    public class SelectSampleDeckWindow : MonoBehaviour
    {
        [SerializeField] GameObject m_PrefabCell;
        [SerializeField] GameObject m_RootCells;
        [SerializeField] Button m_BtnCancel;

        public UserDeckData DeckData { private set; get; }

        private List<DeckCell> Cells { set; get; }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Close()
        {
            gameObject.SetActive(false);
        }

        public IEnumerator Initialize(System.Action<int> callbackOnClick)
        {
           SampleDeckDatas sampleDeckDatas = AssetManager.Instance.LoadDeckEditSync<SampleDeckDatas>(DeckEditDefine.PATH_SAMPLE_DECK_DATAS, DeckEditDefine.FILE_NAME_SAMPLE_DECK_DATAS);
            Cells = new List<DeckCell>();
            foreach (SampleDeckData sampleDeckData in sampleDeckDatas.SampleDeckList)
            {
                GameObject prefab = Instantiate(m_PrefabCell);
                prefab.transform.SetParent(m_RootCells.transform);
                DeckCell cell = prefab.GetComponent<DeckCell>();
                Cells.Add(cell);
                DeckDragTrigger deckDragTrigger = prefab.GetComponent<DeckDragTrigger>();
                // Sample cells take no drag input, only taps.
                deckDragTrigger.enabled = false;
                // Each cell is initialized before the next one is created. Its tap handler is
                // attached only after that, reading the agent id from the deck the cell holds.
                yield return Observable.FromCoroutine(() => cell.Initialize(GetDeckData(sampleDeckData))).StartAsCoroutine(_ =>
                {
                    int id = cell.deckData.agentID;
                    cell.GetComponent<Button>().OnClickAsObservable().Subscribe(__ =>
                    {
                        OnClick(id, callbackOnClick);
                    }).AddTo(this);
                });
            }

            m_BtnCancel.OnClickAsObservable().Subscribe(_ =>
            {
                callbackOnClick.Invoke(DeckEditDefine.INVALID_DECK_ID);
            }).AddTo(this);
        }

        /// <summary>
        /// デッキセルを押下
        /// </summary>
        /// <param name="agentId"></param>
        private void OnClick(int agentId, System.Action<int> callback)
        {
            // If no cell matches, DeckData stays as before but the callback still fires.
            DeckCell deckCell = Cells.Where(cell => cell.deckData.agentID == agentId).FirstOrDefault();
            if (deckCell != null)
            {
                // Cells are matched by agent id, so if two samples share an agent, the first
                // cell's deck is recorded for a tap on either.
                DeckData = deckCell.deckData;
            }
            callback.Invoke(agentId);
        }

        private UserDeckData GetDeckData(SampleDeckData sampleData)
        {
            // Sample decks get INVALID_DECK_ID and the normal game type. Each card id becomes an
            // EditDeckCardInfo with DefaultUserSetting applied, and is added in the listed order.
            UserDeckData deckData = new UserDeckData(DeckEditDefine.INVALID_DECK_ID, General.GAME_TYPE.NORMAL);
            deckData.agentID = sampleData.AgentId;
            deckData.customID = sampleData.AbilityId;
            deckData.DeckName = sampleData.Name;
            sampleData.CardIds.ForEach(cardIdArt =>
            {
                EditDeckCardInfo addCardInfo = new EditDeckCardInfo(cardIdArt);
                addCardInfo.DefaultUserSetting();
                deckData.DeckCardInfos.Add(addCardInfo);
            });
            return deckData;
        }
    }
}
