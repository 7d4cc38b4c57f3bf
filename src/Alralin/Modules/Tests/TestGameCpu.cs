/*
 * Runs one CPU game through GameManager and confirms its result. The constructor switches the data
 * source to Mage with MageNetwork off before starting. TestCpuGame then starts the game and passes
 * its callback on to ClaimVictory, so the completion log appears only if both calls succeed.
 */
using System;
using Alralin.Modules.Data.Enums;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestGameCpu
    {
        public TestGameCpu()
        {
            GameManager.Instance.SetSource(DataSource.Mage);
            GameManager.Instance.MageNetwork = false;

            TestCpuGame(errorCreate =>
            {
                if (errorCreate != null)
                {
                    Log.Error(errorCreate);
                    return;
                }

                Log.Debug("[Test Game CPU] Test Complete !!!");
            });
        }

        public void TestCpuGame(Action<Exception> callback)
        {
            GameManager.Instance.StartCpuGame(0, exception =>
            {
                if (exception != null)
                {
                    callback(exception);
                    return;
                }
                ClaimVictory(callback);
            });
        }

        public void ClaimVictory(Action<Exception> callback){
            // Forwards the error, or null on success, to the caller's callback.
            GameManager.Instance.ConfirmResult(true, false, 0, exception =>
            {
                if (exception != null)
                {
                    callback(exception);
                    return;
                }
                callback(null);
            });
        }
    }
}
