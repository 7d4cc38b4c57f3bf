/*
 * Checks user packs in two stages that the constructor runs one after the other. The first stage
 * expects exactly one pack flagged as new, clears the flag, opens that pack, expects the list to
 * become empty, and expects opening an unknown id to fail. The second stage buys and opens packs
 * until one yields a bonus card that also appears in the inventory, and it checks the user's
 * stones after each open without a bonus. The second stage starts only if the first succeeds.
 */
using System;
using Dortario.Utils.Logger;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Alralin.Modules.Managers;

using Alralin.Modules.Data.interfaces;

namespace Alralin.Modules.Tests
{
	public class TestPack
	{
		public TestPack()
		{
			TestLoadPack((errorCreate) =>
			{
				if (errorCreate != null)
				{
					Log.Error(errorCreate);
					return;
				}
				Log.Info("[Pack] Basic Test Complete !!!");

                OpenPackBonus((stoneError) =>
				{
					if(stoneError != null)
					{
                        Log.Error(stoneError);
                        return;
					}
                    Log.Info("[Pack] Stone Test Complete !!!");

                });
            });
		}

		private void TestLoadPack(Action<Exception> callback)
		{
            IUserPacks packs = UserDataManager.Instance.UserPacks;
            if (packs == null)
            {
				callback(new Exception("Can't load user packs"));
				return;
            }

            // The test expects exactly one pack at the start; after the first open the count must
            // be packNumber - 1, that is 0.
            int packNumber = 1;
            if (packs.Packs.Count != packNumber)
            {
                callback(new Exception("Wrong number of pack " + packs.Packs.Count + " / " + packNumber));
                return;
            }
            if (!packs.Packs[0].IsNew)
            {
                callback(new Exception("New pack doesn't have the flag isNew"));
                return;
            }
            packs.ClearStatus((clearError) =>
            {
                if (clearError != null)
                {
                    callback(clearError);
                    return;
                }

                // The flag is read again from the list after the callback, so ClearStatus must
                // have changed it there.
                if (packs.Packs[0].IsNew)
                {
                    callback(new Exception("ClearStatus doesn't work, the pack still have the flag isNew"));
                    return;
                }
                Log.Info("Clear Status work!", packs.Packs[0]);

                packs.Open(new List<int> { packs.Packs[0].PackId }, (result, errorOpen) =>
                {
                    if (errorOpen != null)
                    {
                        callback(errorOpen);
                        return;
                    }

                    Log.Info("Pack Result : ", result);

                    // The opened pack is gone from the list once the answer comes.
                    if (packs.Packs.Count != packNumber - 1)
                    {
                        callback(new Exception("Pack not openned " + packs.Packs.Count));
                        return;
                    }

                    // An id not among the user's packs; this call passes only if it reports an
                    // error.
                    packs.Open(new List<int> { 6666666 }, (result2, errorOpen2) =>
                    {
                        if (errorOpen2 == null)
                        {
                            callback(new Exception("Able to open a pack which doesn't exist"));
                            return;
                        }

                        callback(null);
                    });
                });
            });
        }

        /// <summary>
        /// Each call increments i before checking it, so the first call runs with i = 1 and at most
        /// 25 buy-and-open rounds happen; the 26th call fails with the exception.
        /// </summary>
        private void OpenPackBonus(Action<Exception> callback, int i = 0)
        {
            i++;
            if (i > 25)
            {
                callback(new Exception("Open more than 10 pack without any bonus card"));
                return;
            }

            IUserPacks packs = UserDataManager.Instance.UserPacks;
            // Each round buys, then opens, then checks the result; the recursive call at the end
            // starts the next round only from inside the open callback, so rounds never overlap.
            ShopManager.Instance.Buy(2, 1, (buyError) =>
            {
                if(buyError != null)
                {
                    callback(buyError);
                    return;
                }

                packs.Open(2, (result, openError) =>
                {
                    if (openError != null)
                    {
                        callback(openError);
                        return;
                    }

                    if(result == null)
                    {
                        callback(new Exception("Open a pack but didn't get any result"));
                        return;
                    }

                    // A bonus card ends the loop: success if its id is among the inventory ids,
                    // failure otherwise.
                    if (result.BonusCards != null)
                    {
                        ReadOnlyCollection<int> inventory = UserDataManager.Instance.Inventory.GetIds();
                        if (inventory.Contains(result.BonusCards.Id))
                        {
                            callback(null);
                            return;
                        }
                        else
                        {
                            callback(new Exception("Can't find bonus card in inventory, id: " + result.BonusCards.Id));
                            return;
                        }
                    }
                    else if (result.Stone[1] != UserDataManager.Instance.User.Stone)
                    {
                        callback(new Exception("User stones are not updated properly"));
                        return;
                    }

                    OpenPackBonus(callback, i);
                });
            });
        }
    }
}
