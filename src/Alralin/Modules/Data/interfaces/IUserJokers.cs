/*
 * Read-only joker list with OnChanged; LoadJoker finds one entry by joker id and ability id.
 */
using System;
using System.Collections.ObjectModel;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserJokers
    {
        event EventHandler OnChanged;

        ReadOnlyCollection<IUserJoker> Jokers { get; }

        IUserJoker LoadJoker(int jokerId, int abilityId);
    }
}
