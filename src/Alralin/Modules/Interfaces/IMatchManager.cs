/*
 * Join takes a battle type, a deck id and a forceCPU flag, Expand adds a list of string groups,
 * and Cancel takes only a callback; GameCreated and GameAccepted are the events.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Interfaces
{
    public interface IMatchManager
    {
        event EventHandler GameCreated;
        event EventHandler GameAccepted;
        void Join(BattleType type, int deckId, bool forceCPU, Action<Exception> callback);
        void Expand(Data.Enums.BattleType type, int deckId, List<string> groups, Action<Exception> callback);
        void Cancel(Action<Exception> callback);
    }
}
