/*
 * Maps each deck regulation state to the confirmation message shown before saving; Ok maps to an
 * empty string.
 */
using System.Collections.Generic;
using DeckEdit;

namespace General
{
    /// <summary>
    /// デッキ制限状態のエラーテキストを管理する
    /// </summary>
    public static class DeckRegulationError
    {
        /// <summary>
        /// エラー文字列管理
        /// </summary>
        private static Dictionary<DeckRegulationState, string> DicError =
            new Dictionary<DeckRegulationState, string>()
        {
            { DeckRegulationState.Ok, string.Empty},
            { DeckRegulationState.CardSumCountLess, "デッキカード枚数が40枚ありませんが\n保存しますか？"},
            { DeckRegulationState.CardSumCountOver, "デッキカード枚数が40枚を超えていますが\n保存しますか？"},
            { DeckRegulationState.CardNotHave, "所持していないカードがデッキに\n組み込まれていますが保存しますか？"},
        };

        /// <summary>
        /// エラーテキストを取得
        /// </summary>
        public static string GetErrorText(DeckRegulationState state)
        {
            // A state whose number is at least the count of enum names returns an empty string
            // rather than reaching the dictionary; one inside that range but absent from the
            // dictionary would throw KeyNotFoundException.
            if ((int)state >= System.Enum.GetNames(typeof(DeckRegulationState)).Length)
            {
                return string.Empty;
            }

            return DicError[state];
        }
    }
}
