/*
 * Builds the file path and PlayerPrefs keys used to store decks and owned-card data. Deck files
 * live in the temporary cache folder, named by deck ID, and a deck counts as existing only when
 * that file exists.
 */
using System.IO;
using UnityEngine;

namespace General
{
    public static class DeckFilePathHelper
    {
        /// <summary>
        /// ローカルデッキファイルのパスを取得する。
        /// </summary>
        /// <param name="deckId">デッキID</param>
        public static string GetDeckFilePath(int deckId)
        {
            // For example deck 3 maps to "<temporaryCachePath>/deck3"; the game type plays no part
            // in the path.
            return string.Format("{0}/{1}", Application.temporaryCachePath, "deck" + deckId);
        }

        /// <summary>
        /// デッキ情報を保存しているユーザーデータファイルのPlayerPrefsのKey.
        /// </summary>
        public static string GetDeckUserDataFilePlayerPrefsSaveKey()
        {
            return DeckEdit.DeckEditDefine.KEY_SAVE_DECK_USER_DATA;
        }

        /// <summary>
        /// ローカルデッキファイルのPlayerPrefsのKeyを取得する。
        /// </summary>
        /// <param name="deckId">デッキID</param>
        public static string GetDeckFilePlayerPrefsSaveKey(int deckId, GAME_TYPE gameType)
        {
            // Joins the base key, the game type name and the deck ID with underscores, so
            // GAME_TYPE.NORMAL and deck 2 give the base key followed by "_NORMAL_2".
            return DeckEdit.DeckEditDefine.KEY_SAVE_DECK +"_"+ gameType.ToString()+"_" + deckId;
        }

        /// <summary>
        /// 使用済みのデッキかどうか
        /// ※ 本来はUI側では判定をすべきではない
        /// </summary>
        /// <param name="deckId">デッキID</param>
        public static bool IsExistsDeck(int deckId,GAME_TYPE gameType=GAME_TYPE.NORMAL)
        {
            string path = GetDeckFilePath(deckId);
            return File.Exists(path);
        }


        /// <summary>
        /// 所持カード情報を保存しているファイルのPlayerPrefsのKeyを取得する。
        /// </summary>
        public static string GetPossessionFilePlayerPrefsSaveKey()
        {
            return DeckEdit.DeckEditDefine.KEY_SAVE_POSSESSION;
        }

        /// <summary>
        /// 所持カード情報(テンポラリ)を保存しているファイルのPlayerPrefsのKeyを取得する。
        /// </summary>
        public static string GetTemporaryPossessionFilePlayerPrefsSaveKey()
        {
            // The temporary key is the possession key with "_temp" appended.
            return DeckEdit.DeckEditDefine.KEY_SAVE_POSSESSION + "_temp";
        }
    }
}
