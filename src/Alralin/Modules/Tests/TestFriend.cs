/*
 * Registers a new test account, logs in with it, and then waits for a friend battle driven from
 * the other side. The handlers subscribed in Friend accept any incoming battle request, select
 * deck 0 once the battle is accepted, and finish when the battle starts or is canceled. The
 * friendManager field is set just before Friend runs because those handlers use it.
 */
using System;
using Alralin.Modules.Friend.Data;
using Alralin.Modules.Managers;
using UnityEngine;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestFriend
    {
        private FriendManager friendManager;
        
        public TestFriend()
        {
            // Random.Range with int arguments excludes the upper bound, so the suffix is 1 to
            // 9998.
            string pass = "testPassword" + UnityEngine.Random.Range(1, 9999);

            AuthManager.Instance.Register(pass, "TestPlayer", error =>
            {
                if (error != null)
                {
                    Log.Error(error);
                    return;
                }
                Log.Info("[User] Register -> OK ! " + GameSettings.UserId);
                
                // Login reads the id and password from GameSettings, which the registration is
                // expected to have filled in.
                AuthManager.Instance.Login(GameSettings.UserId, GameSettings.UserPass, errorLogin =>
                {
                    if (errorLogin != null)
                    {
                        Log.Error(errorLogin);
                        return;
                    }
                    Log.Info("[User] Login -> OK ! " + GameSettings.UserId);
                    
                    Log.Info(GameSettings.UserId);

                    friendManager = FriendManager.Instance;
                    
                    Friend(errorCreate =>
                    {
                        if (errorCreate != null)
                        {
                            Log.Error(errorCreate);
                        }
                    });
                });
            });
        }

        /// <summary>
        /// Returns right after subscribing. The callback fires later from the BattleStarted or
        /// BattleCanceled handler, and both report null. Each call adds another set of handlers to
        /// the manager's events.
        /// </summary>
        void Friend(Action<Exception> callback)
        {
            friendManager.ReceivedBattleRequest += (sender, args) => AcceptRequest(args);
            friendManager.BattleAccepted += (sender, args) => SelectDeck();
            friendManager.BattleStarted += (sender, args) => FriendBattleStarted();
            friendManager.BattleCanceled += (sender, args) => FriendBattleCancel();
            
            // The lambdas above can refer to these local functions even though they are declared
            // after them.
            void AcceptRequest(FriendBattleRequestArgs args) {
                friendManager.AcceptBattleRequest(args.BattleId, exception =>
                {
                    if (exception != null)
                    {
                        Log.Error("Accept Friend Battle Failed", exception);
                    }
                    Log.Info("Accepted Friend Battle");
                });
            }
            void SelectDeck() {
                friendManager.SelectBattleDeck(0, exception =>
                {
                    if (exception != null)
                    {
                        Log.Error("Select Friend Battle Deck Failed", exception);
                    }

                    Log.Info("Selected Battle Deck");
                });
            }
            void FriendBattleStarted() {
                Log.Info("Battle started should go to game screen");
                callback(null);
            }
            void FriendBattleCancel() {
                Log.Info("Battle canceled");
                callback(null);
            }
        }
    }
}
