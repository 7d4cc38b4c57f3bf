/*
 * Checks joker lookup, card loading, status and favourite updates, and the dust-and-create RP flow
 * of the user inventory. The constructor runs TestJokers, TestLoadInventory and
 * TestInventoryDustAndCreate in that order. Each stage reports through an error-first callback,
 * and the first error stops the chain. The later stages pick cards from the start of the
 * inventory's id list, and they rely on the user's RP total and card counts being refreshed in
 * place once each server call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Inventory;
using Alralin.Modules.Inventory.Data;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestInventory
    {
        public TestInventory()
        {
            TestJokers(errorJoker =>
            {
                if (errorJoker != null)
                {
                    Log.Error(errorJoker);
                    return;
                }

                TestLoadInventory(errorCreate =>
                {
                    if (errorCreate != null)
                    {
                        Log.Error(errorCreate);
                        return;
                    }

                    TestInventoryDustAndCreate(dustError =>
                    {
                        if (dustError != null)
                        {
                            Log.Error(dustError);
                            return;
                        }

                        Log.Info("[Inventory] Test Complete !!!");
                    });
                });
            });
        }

        /// <summary>
        /// Synchronous: joker (1, 1) must load and (30, 30) must return null, and the callback runs
        /// before the method returns.
        /// </summary>
        void TestJokers(Action<Exception> callback)
        {
            IUserJoker joker = UserDataManager.Instance.JokerAbilities.LoadJoker(1, 1);
            if(joker == null)
            {
                callback(new Exception("Cannot load a joker 1,1"));
                return;
            }
            
            if(UserDataManager.Instance.JokerAbilities.LoadJoker(30, 30) != null)
            {
                callback(new Exception("Can load a not valid Joker"));
                return;
            }

            callback(null);
        }

        void TestLoadInventory(Action<Exception> callback)
        {
            IUserInventory inventory = UserDataManager.Instance.Inventory;
            
            if (inventory == null)
            {
                callback(new Exception("Inventory not initialized"));
                return;
            }

            // First throws if the inventory is empty.
            int cardId = UserDataManager.Instance.Inventory.GetIds().First();
            
            List<int> cardIds = null;
            // When cardId + 10000 is also owned, the two ids are tested as a base and foil pair,
            // for example 42 and 10042. Otherwise the same id is loaded twice.
            if (UserDataManager.Instance.Inventory.GetIds().Contains(cardId + 10000))
            {
                cardIds = new List<int>{cardId, cardId + 10000};
            }
            else
            {
                cardIds = new List<int>{cardId, cardId};
            }

            IUserCard userCard = inventory.LoadCard(cardIds[0]);
            IUserCard userCardFoil = inventory.LoadCard(cardIds[1]);
            if (userCard == null || userCardFoil == null)
            {
                callback(new Exception(String.Format("UserCard can't be loaded, {0}, {1}", userCard, userCardFoil)));
                return;
            }
            // Both loads must share the same CardData, and the first must not be foil. When the
            // same id was loaded twice, only the foil flag is really tested.
            if (userCard.CardData != userCardFoil.CardData || userCard.IsFoil == true)
            {
                callback(new Exception("Foil version of UserCard can't be loaded"));
                return;
            }
            Log.Info(String.Format("Load card {0} & {1}: {2}, {3}", cardIds[0], cardIds[1], userCard, userCardFoil));

            inventory.ClearStatus(cardIds, clearError =>
            {
                if (clearError != null)
                {
                    callback(clearError);
                    return;
                }
                // Reloads each card to read its status after ClearStatus.
                if (inventory.LoadCard(cardIds[0]).Status != CardStatus.Normal || inventory.LoadCard(cardIds[1]).Status != CardStatus.Normal)
                {
                    callback(new Exception("Card Status is not cleared"));
                    return;
                }
                
                inventory.SetFavourites(cardIds, true, favouriteException =>
                {
                    if (favouriteException != null)
                    {
                        callback(favouriteException);
                        return;
                    }
                    
                    // Reads the instances loaded before the call, so this check passes only if
                    // SetFavourites updates those objects rather than replacing them.
                    if (userCard.IsFavourite == false || userCardFoil.IsFavourite == false)
                    {
                        callback(new Exception("UserCard favourite was not updated properly"));
                        return;
                    }
                    
                    UserDataManager.Instance.Inventory.LoadAllCards();
                    
                    callback(null);
                });
            });
        }

        void TestInventoryDustAndCreate(Action<Exception> callback)
        {
            // Needs at least two owned ids; indexing cardIds[1] throws otherwise.
            List<int> cardIds = UserDataManager.Instance.Inventory.GetIds().Take(2).ToList();
            int firstCardId = cardIds[0];
            int secondCardId = cardIds[1];
            // Dusts every copy above 3. For example, 5 owned gives 2 to dust, and after creating
            // one more the test expects 3 + 1 = 4. With 3 or fewer owned, the amount is zero or
            // negative.
            int firstCardCount = UserDataManager.Instance.Inventory.LoadCard(firstCardId).Count - 3;
            int userRp = UserDataManager.Instance.User.Rp;

            UserDataManager.Instance.Inventory.GetRP(new List<int> {firstCardId, secondCardId}, (rpError, rpCost) =>
            {
                if (rpError != null)
                {
                    callback(new Exception("Can't get cards RP cost" + rpError));
                    return;
                }
                
                // Re-read after GetRP so the baseline matches the total at the moment of dusting.
                userRp = UserDataManager.Instance.User.Rp;
                Log.Info("Start Test with " + userRp + "RP");
                
                UserDataManager.Instance.Inventory.Dust(firstCardId, firstCardCount, rpCost[firstCardId].DustRP, dustError =>
                {
                    if (dustError != null)
                    {
                        callback(new Exception("Can't dust cards " + dustError));
                        return;
                    }
                    // The expected gain is DustRP times the number of copies dusted; for example,
                    // DustRP 10 and 2 copies means +20.
                    if (UserDataManager.Instance.User.Rp != userRp + (rpCost[firstCardId].DustRP * firstCardCount))
                    {
                        callback(new Exception("The user RP was not updated properly " + UserDataManager.Instance.User.Rp));
                        return;
                    }
                    
                    userRp = UserDataManager.Instance.User.Rp;

                    // Creates one copy at the fetched CreateRP price. userRp was re-read just
                    // before, so the cost is measured from the post-dust total.
                    UserDataManager.Instance.Inventory.CreateWithRp(firstCardId, 1, rpCost[firstCardId].CreateRP, createError =>
                    {
                        if (createError != null)
                        {
                            callback(new Exception("Can't create card " + createError));
                            return;
                        }

                        if (UserDataManager.Instance.Inventory.LoadCard(firstCardId) == null)
                        {
                            callback(new Exception("The card 1 was not created with RP"));
                            return;
                        }

                        IUserCard card = UserDataManager.Instance.Inventory.LoadCard(firstCardId);

                        if (card == null)
                        {
                            callback(new Exception("The card was not created with RP"));
                            return;
                        }

                        // Three copies remain after dusting and one is created, so 4 is expected.
                        if (card.Count != 4)
                        {
                            callback(new Exception("The card count is not the right one"));
                            return;
                        }

                        if (UserDataManager.Instance.User.Rp != userRp - rpCost[firstCardId].CreateRP)
                        {
                            callback(new Exception("The user RP was not updated properly"));
                            return;
                        }
                        
                        callback(null);
                    });
                });
            });
        }
    }
}
