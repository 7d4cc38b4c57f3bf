/*
 * Reads a deck as card IDs from its cache file, one unsigned integer per line, creating a starter
 * deck file first when none exists.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace General
{
    public static class DeckLoader
    {
        /// <summary>
        /// ローカルのファイルからデッキを読み込む。
        /// </summary>
        public static IEnumerable<CardID> LoadDeckFromLocal(int deckId)
        {
            // デッキが存在しなかったら、スタンダードデッキを作成して、保存して、そやつを読み込む.
            if (!DeckFilePathHelper.IsExistsDeck(deckId))
            {
                Debug.Log("デッキが存在しません！スタンダードデッキを作成・保存し、そやつを読み込みます");
                DeckSaver.TryCreateStarterDeck(deckId);
            }

            string filePath = DeckFilePathHelper.GetDeckFilePath(deckId);
            // The method is an iterator, so nothing runs, including starter creation, until the
            // result is enumerated; a line that is not a valid uint throws at that point.
            var cardIds = File.ReadAllLines(filePath)
                .Select(line => new CardID(uint.Parse(line)));
            foreach (var x in cardIds)
            {
                yield return x;
            }
        }

        /// <summary>
        /// スタンダードデッキを読み込む
        /// </summary>
        /// <returns>The starter deck.</returns>
        public static IEnumerable<CardID> LoadStarterDeck()
        {
            int deckId = 21402874;

            // なければ作る
            DeckSaver.TryCreateStarterDeck(deckId);
            // LoadDeckFromLocal would also create the file; the explicit call above differs only
            // in running eagerly, before enumeration.
            return LoadDeckFromLocal(deckId);
        }
    }
}
