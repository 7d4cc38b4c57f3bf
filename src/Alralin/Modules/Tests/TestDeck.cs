/*
 * Exercises the normal-deck API of UserDataManager against the live user data and logs the first
 * failure. The constructor chains three stages: TestUserDecks, then TestDontOwnDecks, then the
 * synchronous TestDataDeck. Each asynchronous stage reports through an error-first
 * Action<Exception>, so a non-null error stops the chain at that point. The stages share no
 * fields: each reloads the deck collection and reads card ids from the inventory, and the helper
 * builders derive deck contents from the highest owned card ids. The count checks assume the
 * account starts with exactly one starter deck, so a run needs a fresh user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Alralin.Modules.StaticData.Types;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestDeck
    {
        /// <summary>
        /// Constructing the object starts the test. The nested callbacks keep the stages strictly
        /// in order, since each one begins only after the previous one reported null.
        /// </summary>
        public TestDeck()
        {
            Log.Info("User Inventory: ", UserDataManager.Instance.Inventory.GetIds().Count);

            TestUserDecks(error =>
            {
                if (error != null)
                {
                    Log.Error(error);
                    return;
                }

                TestDontOwnDecks(errorDeck =>
                {
                    if (errorDeck != null)
                    {
                        Log.Error(errorDeck);
                        return;
                    }

                    TestDataDeck();

                    Log.Info("[Deck] Test Complete !!!");
                });

            });
        }

        void TestUserDecks(Action<Exception> callback)
        {
            // Takes the highest owned card id, which is used later as the single card of the
            // renamed deck. First throws InvalidOperationException if the inventory is empty.
            int firstCardId = UserDataManager.Instance.Inventory.GetIds().OrderByDescending(x => x).First();
            
            //first check if number of decks == 1;
            IDecks decks = UserDataManager.Instance.LoadDecks(UserDeckType.Normal);
            if (decks == null)
            {
                callback(new Exception("Can't load user decks"));
                return;
            }
            // Expects only the starter deck, so the later counts (4 after three creates, 3 after
            // one delete) hold only on a fresh account.
            if (decks.Decks.Count != 1)
            {
                callback(new Exception("More than 1 starter deck : " + decks.Decks.Count));
                return;
            }

            //try to create a deck with valid card
            decks.Create("testDeck", GetDeckValid(), 1, 1, errorCreate =>
            {
                if (errorCreate != null)
                {
                    callback(errorCreate);
                    return;
                }

                // A 41-card list must still be accepted: creation is expected to succeed and the
                // backend to flag the deck invalid. An error here is therefore reported as a
                // failure with its own message, not the received one.
                decks.Create("testDeck2", GetDeck41cards(), 1, 1, errorCreate2 =>
                {
                    if (errorCreate2 != null)
                    {
                        callback(new Exception("Can't create a deck with too much card"));
                        return;
                    }

                    // Relies on Create appending the new deck at the end of Decks.
                    if (decks.Decks.Last().IsValid)
                    {
                        callback(new Exception("The deck with invalid data is marked as valid by the backend"));
                        return;
                    }
 
                    decks.Create("testDeck3", new List<int>(), 1, 1, errorCreate4 =>
                    {
                        if (errorCreate4 != null)
                        {
                            callback(errorCreate4);
                            return;
                        }
						// Index of the empty deck just created. With 1 starter deck plus 3 created
						// decks it is 3, and every later step of this stage reuses it.
						int deckIndex = decks.Decks.Count - 1;

                        if (decks.Decks[deckIndex].Cards.Count != 0)
                        {
                            callback(new Exception("The last deck is not an empty deck"));
                            return;
                        }

                        if (decks.Decks.Count != 4)
                        {
                            callback(new Exception("The number of deck available in the tome is wrong" + decks.Decks.Count));
                            return;
                        }

                        
                        // The rename, card and agent steps all target deckIndex and check the
                        // local Decks list afterwards. They rely on the collection already
                        // reflecting the server result when each callback runs.
                        decks.SetName(deckIndex, "new Name", errorRename =>
                        {
                            if (errorRename != null)
                            {
                                callback(errorRename);
                                return;
                            }
                            if (decks.Decks[deckIndex].Name != "new Name")
                            {
                                callback(new Exception("Deck name hasn't been updated"));
                                return;
                            }

                            // Replaces the empty deck's cards with one copy of the highest owned
                            // card, so exactly 1 card is expected.
                            decks.SetCards(deckIndex, new List<int>{firstCardId}, errorCards =>
                            {
                                if (errorCards != null)
                                {
                                    callback(errorCards);
                                    return;
                                }
                                if (decks.Decks[deckIndex].Cards.Count != 1)
                                {
                                    callback(new Exception("Deck cards hasn't been updated"));
                                    return;
                                }

                                // Both values are set to 2, and the check reads AgentId and
                                // JokerAbilityId separately.
                                decks.SetAgent(deckIndex, 2, 2, errorAgent =>
                                {
                                    if (errorAgent != null)
                                    {
                                        callback(errorAgent);
                                        return;
                                    }
                                    if (decks.Decks[deckIndex].AgentId != 2 || decks.Decks[deckIndex].JokerAbilityId != 2)
                                    {
                                        callback(new Exception("Agent & JokerAbility hasn't been updated"));
                                        return;
                                    }
                                    
                                    //Check Id Order
                                    if (decks.Decks[0].DeckId != 0 || decks.Decks[1].DeckId != 1 || decks.Decks[2].DeckId != 2)
                                    {
                                        callback(new Exception("Deck Ids are not the right ones"));
                                        return;
                                    }

                                    // Deleting index 1 removes testDeck, so the decks after it
                                    // shift down by one. With deckIndex 3, the renamed deck moves
                                    // to index 2 and is expected to carry DeckId 2, which means
                                    // ids are renumbered to match positions.
                                    decks.Delete(1, errorDelete =>
                                    {
                                        if (errorDelete != null)
                                        {
                                            callback(errorDelete);
                                            return;
                                        }

                                        if (decks.Decks.Count != 3)
                                        {
                                            callback(new Exception("Deck is not deleted: " + decks.Decks.Count));
                                            return;
                                        }

                                        //Check Id Order
                                        Log.Info(decks.Decks[0]);
                                        Log.Info(decks.Decks[deckIndex - 1]);
                                        if (decks.Decks[0].DeckId != 0 || decks.Decks[deckIndex - 1].DeckId != deckIndex - 1 || decks.Decks[deckIndex - 1].Name != "new Name")
                                        {
                                            callback(new Exception("Deck Id not properly updated"));
                                            return;
                                        }

                                        // Reached only when every check in the chain passed.
                                        callback(null);
                                    });
                                });
                            });
                        });
                    });
                });
            });
        }

        /// <summary>
        /// Checks that a deck holding a card the user no longer owns is created but marked invalid,
        /// and that it becomes valid once that card is swapped for an owned one.
        /// </summary>
        void TestDontOwnDecks(Action<Exception> callback)
        {
            //Didn't owned Deck
            IDecks decks = UserDataManager.Instance.LoadDecks(UserDeckType.Normal);
            // First card id whose static rarity is VR; First throws if there is none.
            int ucCardId = StaticDataManager.Instance.GetCardIds(card => card.Rarity == CardRarity.VR).First();
            int firstCardId = UserDataManager.Instance.Inventory.GetIds().OrderByDescending(x => x).First();
            // RP prices are fetched first because the dust call needs this card's DustRP value.
            UserDataManager.Instance.Inventory.GetRP(new List<int> { ucCardId }, (rpError, rpCost) =>
            {
                if (rpError != null)
                {
                    callback(rpError);
                    return;
                }

                // Dusting the full owned count leaves the user with no copy of this card, which
                // makes it unowned for the deck below.
                int ownedCount = UserDataManager.Instance.Inventory.LoadCard(ucCardId).Count;
                int rp = rpCost[ucCardId].DustRP;

                UserDataManager.Instance.Inventory.Dust(ucCardId, ownedCount, rp, dustError =>
                {
                    if (dustError != null)
                    {
                        callback(dustError);
                        return;
                    }

                    // A valid deck of owned cards; the first is dropped and the VR card
                    // appended, which keeps the card count and includes the unowned card.
                    List<int> deck40 = GetDeckValid();
                    deck40.RemoveAt(0);
                    deck40.Add(ucCardId);

                    decks.Create("TestNotOwnDeck", deck40, 2, 2, errorCreate =>
                    {
                        if (errorCreate != null)
                        {
                            callback(errorCreate);
                            return;
                        }

                        // The backend is expected to accept the creation yet mark the deck invalid
                        // because of the unowned card.
                        IDeck newDeck = decks.Decks.Last();
                        if (newDeck.IsValid)
                        {
                            callback(new Exception("Decks.Create : The deck with invalid data is marked as valid by the backend"));
                            return;
                        }

                        // Works on a copy of the created deck's cards. List.Remove drops only the
                        // first occurrence of the VR id, and the highest owned id takes its place,
                        // so the count stays the same.
                        List<int> cards = new List<int>(newDeck.Cards);
                        cards.Remove(ucCardId);
                        cards.Add(firstCardId);

                        // Count - 1 targets the deck just created, which is last.
                        decks.SetCards(decks.Decks.Count - 1, cards, errorCards =>
                        {
                            if (errorCards != null)
                            {
                                callback(errorCards);
                                return;
                            }
 
                            Log.Info(decks.Decks.Last());

                            if (decks.Decks.Last().IsValid == false)
                            {
                                callback(new Exception("Deck.SetCards : The deck with valid data is marked as invalid by the backend"));
                                return;
                            }

                            callback(null);
                        });
                    });
                });
            });
        }
        
        /// <summary>
        /// Loads the deck collection and deck 0 and only logs them. Nothing is asserted, so this
        /// stage cannot fail the chain.
        /// </summary>
        void TestDataDeck()
        {
            IDecks decks = UserDataManager.Instance.LoadDecks(UserDeckType.Normal);
            Log.Info("TestDataDeck.Decks", decks);
            
            IDeck deck = UserDataManager.Instance.LoadDeck(UserDeckType.Normal, 0);
            Log.Info("TestDataDeck.FirstDeck", deck);
        }

        /// <summary>
        /// The 40 highest card ids from static data, regardless of ownership.
        /// </summary>
        List<int> GetNotOwnDeck()
        {
            return StaticDataManager.Instance.GetCardIds().OrderByDescending(x => x).Take(40).ToList();
        }

        /// <summary>
        /// Builds a deck from the 14 highest owned ids, adding up to 3 copies of each (fewer when
        /// fewer are owned) and stopping at 40 cards. Example: if all 14 ids have 3 or more copies,
        /// 42 slots are tried and the cap skips the last two, giving 40. With fewer copies the
        /// result can be under 40.
        /// </summary>
        List<int> GetDeckValid()
        {
            var sortIds = UserDataManager.Instance.Inventory.GetIds().OrderByDescending(x => x);

            List<int> cardIds = new List<int>();

            foreach (int cardId in sortIds.Take(14)) //14 cards with 3 count
            {
                IUserCard card = UserDataManager.Instance.Inventory.LoadCard(cardId);
                int min = Math.Min(card.Count, 3);
                for (int count = 0; count < min; count++)
                {
                    // Once 40 cards are in, continue skips the remaining iterations instead of
                    // breaking, so the loops run to the end without adding anything.
                    if (cardIds.Count >= 40)
                    {
                        continue;
                    }
                    cardIds.Add(cardId);
                }
            }
            return cardIds;
        }

        /// <summary>
        /// Ordering by -x descending puts the lowest owned id first. Appending it yields 41 cards
        /// only when GetDeckValid returned 40.
        /// </summary>
        List<int> GetDeck41cards()
        {
            int smaller = UserDataManager.Instance.Inventory.GetIds().OrderByDescending(x => -x).First();

            List<int> deck = GetDeckValid();
            deck.Add(smaller);
            return deck;
        }
        /// <summary>
        /// Picks the highest owned id, which is also the first id GetDeckValid adds, so Remove
        /// drops one copy of it. The result has 39 cards only when the valid deck had 40.
        /// </summary>
        List<int> GetDeck39cards()
        {
            int smaller = UserDataManager.Instance.Inventory.GetIds().OrderByDescending(x => x).First();

            List<int> deck = GetDeckValid();
            deck.Remove(smaller);
            return deck;
        }
    }

}
