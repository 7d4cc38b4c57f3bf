/*
 * Sets the current user's honeypot flag, then increments the cheat ranking, logging each value
 * after its call succeeds. An error at either step is logged and stops the chain, so "Test
 * Complete" appears only when both steps succeed.
 */
using System;

using UnityEngine;

using Dortario.Utils.Logger;
using Dortario.Utils;

using Alralin.Modules;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Tests {
    public class TestCheatNotify {

        public TestCheatNotify() {
            TestHoneyFlag(delegate (Exception errorHoney) {
                if (errorHoney != null) {
                    Log.Error(errorHoney);
                } else {
                    Log.Debug("[CheatNotify] Honeypot: " + UserDataManager.Instance.User.IsHoneypot);
                    TestIncCheatRank (delegate (Exception errorInc) {
                        if (errorInc != null) {
                            Log.Error(errorInc);
                        } else {
                            Log.Debug("[CheatNotify] Cheat Rank: " + UserDataManager.Instance.User.CheatRanking);
                            Log.Info("[CheatNotify] Test Complete !!!");
                        }
                    });
                }
            });
        }

        private void TestHoneyFlag(Action<Exception> callback) {
            // Passes the callback straight through; all logging happens in the constructor.
            UserDataManager.Instance.User.SetHoneypot (callback);
        }

        private void TestIncCheatRank(Action<Exception> callback) {
            UserDataManager.Instance.User.IncCheatRanking (callback);
        }
    }
}
