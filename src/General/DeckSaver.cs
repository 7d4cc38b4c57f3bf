/*
 * Writes decks to their cache files as one card ID value per line, and creates a fixed starter
 * deck for a deck ID when no file exists yet.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Alralin.Modules.Data.interfaces;

namespace General
{
    public static class DeckSaver
    {
        public static bool TryCreateStarterDeck(int deckId)
        {
            // Returns false without touching an existing file, so a saved deck is never replaced
            // by the starter deck.
            if (DeckFilePathHelper.IsExistsDeck(deckId))
            {
                return false;
            }
            
            CreateStarterDeck(deckId);
            return true;
        }

        public static void CreateStarterDeck(int deckId)
        {
            uint[] cardUIDs = new uint[]
            {
                2,2,1,1,4,4,5,5,9,9,105,105,107,107,108,108,111,111,113,113,
                11,11,120,120,141,141,148,
                175,175,149,149,145,145,165,165,174,189,189,239,239
            };

            var list = new List<CardID>();
            // Each listed value is looked up in BaseCardInfoDB, and the saved value comes from the
            // database entry's CardId.
            foreach (var card in cardUIDs.Select(uid => BaseCardInfoDB.GetInfo(new CardID(uid))))
            {
                list.Add(new CardID((uint)card.CardId));
            }
            SaveDeckToLocal(deckId, list);
        }

        public static void SaveDeckToLocal(int deckId, IEnumerable<CardID> deck)
        {
            string filePath = DeckFilePathHelper.GetDeckFilePath(deckId);

            // WriteAllLines replaces the whole file.
            File.WriteAllLines(filePath, deck.Select(id => id.Val.ToString()).ToArray());
        }
    }
}
