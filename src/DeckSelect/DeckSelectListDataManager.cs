/*
 * Wraps DeckEdit.UserDataManager for the deck select screen. It loads user data for a game type
 * and waits for it, records the chosen deck in PlayerPrefs for later scenes, loads one deck's data
 * by id and type, and counts a deck's cards per CardColor through the static card data.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using Alralin.Modules.StaticData.Types;

namespace DeckSelect
{
    public class DeckSelectListDataManager : MonoBehaviour
    {
        /// <summary>
        /// 初期化処理
        /// </summary>
        /// <returns></returns>
        public IEnumerator Initialize(General.GAME_TYPE gameType = General.GAME_TYPE.NORMAL)
        {

            // Initialize starts the load for the given game type, and the coroutine then waits on
            // CoWaitInitialize, so callers that yield on this method resume only once the data is
            // ready.
            DeckEdit.UserDataManager.Instance.Initialize(gameType);
            yield return DeckEdit.UserDataManager.Instance.CoWaitInitialize();
        }

        /// <summary>
        /// <para>PlayerPrefsを使用し，指定されたキーが存在するかつ指定されたValueと一致するか返します。</para>
        /// <para>値や大文字小文字を比較する場合は，<see cref="PlayerPrefs"/>を直接使用してください。</para>
        /// </summary>
        /// <param name="prefsKey">検索するキー</param>
        /// <param name="validValue">一致を比較する値</param>
        /// <returns>一致するかどうか</returns>
        private bool IsValidPlayerPrefsIntValue(string prefsKey, int validValue)
        {
            // Returns false when the key is missing, even if validValue equals GetInt's default of
            // 0.
            return PlayerPrefs.HasKey(prefsKey) && PlayerPrefs.GetInt(prefsKey) == validValue;
        }

        /// <summary>
        /// デッキ選択
        /// </summary>
        /// <param name="deckID">デッキID</param>
        /// <param name="deckType">デッキの種類</param>
        public void SelectDeck(int deckID, DeckEdit.DeckEditDefine.DECK_TYPE deckType = DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL)
        {
            // All three keys are written, then Save is called, so the selected deck id, the
            // own-deck flag (1) and the deck type are stored together.
            PlayerPrefs.SetInt(DeckEdit.DeckEditDefine.KEY_LOAD_DECK_ID, deckID);
            PlayerPrefs.SetInt(DeckEdit.DeckEditDefine.KEY_IS_OWN_DECK, 1);
            PlayerPrefs.SetInt(DeckEdit.DeckEditDefine.KEY_CALL_SCENE_TYPE, (int)deckType);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// デッキデータ取得
        /// </summary>
        /// <param name="deckID">デッキID</param>
        /// <returns>デッキデータ</returns>
        public DeckEdit.UserDeckData GetDeckData(int _deckID, DeckEdit.DeckEditDefine.DECK_TYPE deckType = DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL)
        {
            var deck = DeckEdit.UserDataManager.Instance.m_UserDeckDataManager.LoadNotOverwrite(_deckID, deckType);
            return deck;
        }


        public Dictionary<CardColor, int> GetCardStructureDictionay(DeckEdit.UserDeckData data)
        {
            var dictionary = new Dictionary<CardColor, int>();

            // Every CardColor value gets an entry, so colours with no cards map to 0. Each card's
            // colour is read from StaticDataManager, and copies are summed by Num. For example,
            // two entries of the same colour with Num 3 and 2 give 5.
            foreach (CardColor element in System.Enum.GetValues(typeof(CardColor)))
            {
                int count = (from cardInfo in data.DeckCardInfos
                                 let card = Alralin.Modules.Managers.StaticDataManager.Instance.GetCard((int)cardInfo.CardID.Val)
                                 where element == card.Color
                                 select cardInfo)
                             .Sum(info => info.Num);

                dictionary.Add(element, count);
            }

            return dictionary;
        }
    }
}
