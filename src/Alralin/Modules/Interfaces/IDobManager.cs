/*
 * Two lookups that each take a list of int ids and return a CardDop or a JokerJop, with the
 * Exception first in the callback.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Dob.Data;

namespace Alralin.Modules.Interfaces
{
    public interface IDobManager
    {
        void GetCardsDop(List<int> cards, Action<Exception, CardDop> callback);
        void GetJokersJop(List<int> jokers, Action<Exception, JokerJop> callback);
    }
}
