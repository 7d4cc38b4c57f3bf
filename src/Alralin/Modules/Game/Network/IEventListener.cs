/*
 * Receives game messages one at a time through MessageReceived, exposes a ReplayHistory list, and
 * has CleanUpEvents.
 */
using System.Collections.Generic;
using Alralin.Modules.Replay.Data;
using Newtonsoft.Json.Linq;

namespace Alralin.Modules.Game.Network
{
    public interface IEventListener
    {
        List<ReplayHistory> History { get; }

        void MessageReceived(GameMessageReceived message);
        void CleanUpEvents();
    }
}
