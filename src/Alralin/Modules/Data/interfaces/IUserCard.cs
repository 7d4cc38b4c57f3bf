/*
 * Read-only state of one user card entry: its static ICard data, CardId and CardIdArt, count,
 * CardStatus, and gold, foil, favourite and seen flags, with OnChanged.
 */
using System;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserCard
    {
        event EventHandler OnChanged;

        ICard CardData { get; }
        int CardId { get; }
        int CardIdArt { get; }
        int Count { get; }
        CardStatus Status { get; }
        bool IsGold { get; }
        bool IsGoldEnabled { get; }
        bool IsFoil { get; }
        bool IsFavourite { get; }
        bool HasSeen { get; }
    }
}
