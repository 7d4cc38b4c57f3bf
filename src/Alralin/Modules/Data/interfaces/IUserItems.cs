/*
 * Gold counts per rarity, plus UseGold, which acts on one card id through a callback.
 */
using System;
using System.Collections.Generic;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Data.interfaces
{
    public interface IUserItems
    {
        Dictionary<CardRpRarity, Int32> Gold { get; }

        void UseGold(Int32 cardId, Action<Exception> callback);
    }
}
