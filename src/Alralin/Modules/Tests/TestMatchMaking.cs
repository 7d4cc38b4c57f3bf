/*
 * Drives account setup and matchmaking through the UserModule and MatchMakingModule singletons.
 * Login chains TestRegister and TestLogin and reports the first error, or null. SearchOpponent
 * queues a search whose outcome OnQueueFinished only logs. CancelSearch asks the module to cancel
 * and logs the outcome through OnCancelFinished.
 */
using System.Collections.Generic;
using Alralin.Modules.MatchMaking;
using Alralin.Modules.MatchMaking.Data;
using Alralin.Modules.User;
using UnityEngine;
using Dortario.MageSDK.Utils;
using Dortario.Utils;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestMatchMaking
    {
        private Task matchMakingTask;
        
        public TestMatchMaking(GameObject panel)
        {
        }

        public void Login(System.Action<System.Exception> callback)
        {
            Singleton<UserModule>.Instance.TestRegister(error =>
            {
                if (error != null)
                {
                    Dortario.Utils.Logger.Log.Error("register", error);
                    callback(error);
                    return;
                }

                Log.Info(GameSettings.UserId);
                Log.Info("[User] TestRegister -> OK !");

                // Logs in with the user id from GameSettings, read after registration has
                // completed.
                Singleton<UserModule>.Instance.TestLogin(GameSettings.UserId, errorWrongLogin =>
                {
                    if (errorWrongLogin != null)
                    {
                        Dortario.Utils.Logger.Log.Error("testlogin", errorWrongLogin);
                        callback(errorWrongLogin);
                        return;
                    }
                    callback(null);
                });
            });

        }

        public void SearchOpponent(string type, int deck)
        {
            Log.Info(string.Format("SearchOpponent Type:{0}, Deck:{1}", type, deck));

            // OnQueueFinished receives the result or the error; the result itself is not
            // inspected.
            Singleton<MatchMakingModule>.Instance.Queue(type, deck,OnQueueFinished);
        }

        private void CancelSearch()
        {
            Log.Info("Cancel searching button pressed");
            // Cancel is requested only while matchMakingTask is set; otherwise the call only logs.
            if (matchMakingTask != null)
            {
                Log.Info("CancelSearching");
                Singleton<MatchMakingModule>.Instance.Cancel(OnCancelFinished);
            }
            else
            {
                Log.Info("No Search Running");
            }
        }


        private void OnQueueFinished(MatchingResult result, System.Exception error)
        {
            if (error != null)
            {
                Log.Error("Error during match making:", error);
                return;
            }
            Log.Info("Found an opponent, Start the match");
        }

        /// <summary>
        /// An error is logged, and the cancellation line is logged in either case.
        /// </summary>
        private void OnCancelFinished(System.Exception error)
        {
            if (error != null)
            {
                Log.Error("Error when cancelling matchmaking", error);
            }
            Log.Info("Search Cancelled");
        }
    }
}
