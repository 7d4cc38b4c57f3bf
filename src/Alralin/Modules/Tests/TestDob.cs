/*
 * Queries DobManager for card and joker entries by id and checks the returned dictionaries. The
 * constructor runs TestDop and, only if it reports null, TestJop. Each stage logs its completion,
 * and any error ends the chain.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Dob;
using Alralin.Modules.Dob.Data;
using Alralin.Modules.Managers;
using Dortario.Utils.Logger;

namespace Alralin.Modules.Tests
{
    public class TestDob
    {
        public TestDob()
        {
            TestDop(errorDop =>
            {
                if (errorDop != null)
                {
                    Log.Error(errorDop);
                    return;
                }
                Log.Info("[Dob] Dop Complete !!!");

                TestJop(errorJop =>
                {
                    if (errorJop != null)
                    {
                        Log.Error(errorJop);
                        return;
                    }
                    Log.Info("[Dob] Jop Complete !!!");
                });
            });
        }

        void TestDop(Action<Exception> callback)
        {
            // Requests card id 1 only, so the result must have exactly one entry, keyed 1.
            DobManager.Instance.GetCardsDop(new List<int>{1}, (exception, dop) =>
            {
                if (exception != null)
                {
                    callback(exception);
                    return;
                }
                
                if (dop.Count != 1)
                {
                    callback(new Exception("Invalid number of cards returned"));
                    return;
                }
                if (dop.ContainsKey(1) == false)
                {
                    callback(new Exception("Wrong card id returned"));
                    return;
                }

                callback(null);
            });
        }

        void TestJop(Action<Exception> callback)
        {
            // Three joker ids are requested and three entries are expected. Only key 1 is checked
            // for presence, so keys 2 and 3 are covered by the count alone.
            DobManager.Instance.GetJokersJop(new List<int>{1, 2, 3}, (exception, jop) =>
            {
                if (exception != null)
                {
                    callback(exception);
                    return;
                }
                
                if (jop.Count != 3)
                {
                    callback(new Exception("Invalid number of jokers returned"));
                    return;
                }
                if (jop.ContainsKey(1) == false)
                {
                    callback(new Exception("Wrong joker id returned"));
                    return;
                }

                callback(null);
            });
        }
    }
}
