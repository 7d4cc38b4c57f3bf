/*
 * Holds the constants of the deck select screen: grid slot counts, cell size, data keys and the
 * cancel dialog text, read by the controller and the grid manager.
 */
using UnityEngine;

namespace DeckSelect
{
    /// <summary>
    /// With 9 display slots and 7 editable ones, the grid always adds 9 - 7 = 2 lock cells after
    /// the deck and empty cells.
    /// </summary>
    public class DeckSelectDefine
    {
        /// <summary>
        /// シーンで表示するデッキの数
        /// </summary>
        public static readonly int DISP_DECK_NUM = 9;
        /// <summary>
        /// 編集可能なデッキの数
        /// </summary>
        public static readonly int EDITABLE_DECK_NUM = 7;

        /// <summary>デッキセルの幅</summary>
        public static readonly int DECK_CELL_WIDTH = 554;
        /// <summary>デッキセルの高さ</summary>
        public static readonly int DECK_CELL_HEIGHT = 242;

        /// <summary>
        /// 従属データのキー
        /// </summary>
        public static readonly string KEY_COMPLETE = "DeckSelectComplete";
        public static readonly string KEY_TABLE_NAME = "DeckSelect";
        public static readonly string KEY_TABLE_NAME_NO_DECK = "DeckSelectNoDeck";

        public static readonly string TEXT_TITLE_DIALOG = string.Empty;
        /// <summary>
        /// The message is shown by OpenDialogCancel when a friend or room battle is cancelled; its
        /// OK button returns to the top menu.
        /// </summary>
        public static readonly string TEXT_MESSAGE_DIALOG = "バトルがキャンセルされました。\nトップ画面に戻ります。";
    }
}
