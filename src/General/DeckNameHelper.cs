/*
 * Builds a deck title from a prefix picked by the deck type's numeric value, with the deck ID
 * appended directly; for example type 0 and ID 5 give the first prefix followed by 5.
 */
using Alralin.Modules.Data.Enums;


namespace General
{
    /// <summary>
    /// デッキ名を提供するヘルパークラス.
    /// </summary>
    public static class DeckNameHelper
    {
        /// <summary>
        /// デッキ名を提供する.
        /// </summary>
        public static string GetName(UserDeckType deckType, int deckId)
        {
            string[] TITLE_HEAD_NAME =  
            {
                "デッキ",
                "イベントデッキ"
            };

            // Only values 0 and 1 have a prefix; any other value throws IndexOutOfRangeException.
            string deckGameTypeName = TITLE_HEAD_NAME[(int)deckType];

            return deckGameTypeName + deckId;
        }
    }
}
