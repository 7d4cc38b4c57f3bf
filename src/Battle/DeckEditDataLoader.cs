/*
 * Reads a saved user deck from PlayerPrefs by deck number and keeps the last deck loaded. Load
 * checks that the deck's key exists, fetches the stored string through LoadTextData, parses it as
 * JSON into UserDeckData and stores it on the shared Instance, which Data returns. Keys come from
 * DeckFilePathHelper for the normal game type.
 */
using DeckEdit;
using General;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// デッキ編集　ユーザーデッキデータ読み込み処理
    /// </summary>
    public class DeckEditDataLoader : MonoBehaviour
    {
        /// <summary>自身のインスタンス</summary>
        private static DeckEditDataLoader _instance;
        /// <summary>ローカル保存したデッキ情報 </summary>
        private UserDeckData m_Data = null;

        /// <summary>
        /// UserDeckData
        /// </summary>
        public static DeckEditDataLoader Instance
        {
            get
            {
                // Searched for in the scene on first access and cached. If no such component
                // exists it stays null and is searched for again on the next access.
                if (_instance == null)
                {
                    _instance = FindObjectOfType<DeckEditDataLoader>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// データのゲッター
        /// </summary>
        public UserDeckData Data
        {
            get
            {
                return this.m_Data;
            }
        }

        /// <summary>
        /// デッキデータ読み込み処理
        /// </summary>
        /// <param name="deckNo">デッキ情報</param>
        public UserDeckData Load(int deckNo)
        {
            // When the deck does not exist, Load returns null and leaves the stored data as it
            // was.
            if(IsExistDeck(deckNo))
            {
                string saveData = LoadTextData(DeckFilePathHelper.GetDeckFilePlayerPrefsSaveKey(deckNo, GAME_TYPE.NORMAL));
                // The result is stored on Instance, the cached object found in the scene, which
                // need not be the object Load was called on.
                Instance.m_Data= JsonUtility.FromJson<UserDeckData>(saveData);
                return Instance.m_Data;
            }
            return null;
        }

        /// <summary>
        /// 指定したパスのデータを読み込み、文字列で返す
        /// 後ほど、カード情報・ユーザー情報の取得・取得処理をそれぞれ変更する為、
        /// 取得処理を関数化
        /// </summary>
        /// <param name="key">文字列</param>
        /// <returns></returns>
        private static string LoadTextData(string key)
        {
            // Returns an empty string when the key is missing. Exceptions are logged and rethrown,
            // so the caller still sees the failure.
            string str = string.Empty;
            try
            {
                if (IsExist(key))
                {
                    str = PlayerPrefs.GetString(key);
                }
            }
            catch (System.Exception ex)
            {
                Debug.LogError(ex.ToString());
                throw;
            }
            return str;
        }

        /// <summary>
        /// 指定したPlayerPrefsのKeyの情報があるかを返却する
        /// </summary>
        /// <param name="key">文字列</param>
        /// <returns>存在するか</returns>
        private static bool IsExist(string key)
        {
            return PlayerPrefs.HasKey((key));
        }

        /// <summary>
        /// 指定したIDのデッキが存在するか
        /// </summary>
        /// <param name="deckID"></param>
        /// <param name="gameType">ゲームタイプ</param>
        /// <returns>現在、存在するか</returns>
        static bool IsExistDeck(int deckID, DeckEdit.DeckEditDefine.DECK_TYPE gameType = DeckEdit.DeckEditDefine.DECK_TYPE.NORMAL)
        {
            // The deck type is cast to GAME_TYPE by numeric value, and existence is checked
            // through DeckEdit.IGameDataManager with the resulting key.
            string key = DeckFilePathHelper.GetDeckFilePlayerPrefsSaveKey(deckID, (GAME_TYPE)gameType);
            return DeckEdit.IGameDataManager.IsExist(key);
        }
    }
}
