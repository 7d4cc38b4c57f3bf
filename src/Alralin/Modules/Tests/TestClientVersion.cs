/*
 * Checks that UserDataManager.IsValidClientVersion accepts "1.0.3" and rejects "tuna". The first
 * call must report true and the second false. An exception or an unexpected result logs an error
 * and stops the chain, so "Test Complete" is logged only when both expectations hold.
 */
using System;

using UnityEngine;

using Dortario.Utils.Logger;
using Dortario.Utils;

using Alralin.Modules;
using Alralin.Modules.Managers;

namespace Alralin.Modules.Tests {
    public class TestClientVersion {

        public TestClientVersion() {
            TestWorking("1.0.3", delegate (bool isWorking, Exception exception) {
                if (exception != null) {
                    Log.Error(exception);
                } else {
                    if(!isWorking) {
                        Log.Error("Test client version failed");
                        return;
                    }
                    TestFailing("tuna", delegate (bool isWorking1, Exception exception1) {
                        if (exception1 != null) {
                            Log.Error(exception1);
                        } else {
                            if(isWorking1) {
                                Log.Error("Test client version failed");
                                return;
                            }
                            Log.Info("[ClientVersion] Test Complete !!!");
                        }
                    });
                }
            });
        }

        /// <summary>
        /// TestWorking and TestFailing make the same call; only the expectation applied to the
        /// result in the constructor differs.
        /// </summary>
        private void TestWorking(string ver, Action<bool, Exception> callback) {
            UserDataManager.Instance.IsValidClientVersion(ver, callback);
        }

        private void TestFailing(string ver, Action<bool, Exception> callback) {
            UserDataManager.Instance.IsValidClientVersion(ver, callback);
        }
    }
}
