/*
 * Entry point to the user's data: profile, stats, inventory, jokers, missions, packs, items and
 * tutorial as properties, and decks loaded by UserDeckType. The client version check and ranking
 * stats come back through callbacks.
 */
using System;
using Alralin.Modules.Data.interfaces;
using Alralin.Modules.Data.Enums;

namespace Alralin.Modules.Interfaces
{
    public interface IUserDataManager
    {
        IUser User { get; }
        IUserStats UserStats { get; }
        IStats Stats { get; }
        IUserInventory Inventory { get; }
        IDecks LoadDecks(UserDeckType type);
        IUserJokers JokerAbilities { get; }
        IUserMissions Missions { get; }
        IUserPacks UserPacks { get; }
        IUserItems Items { get; }
        ITutorial Tutorial { get; }
        void IsValidClientVersion(string version, Action<bool, Exception> callback);
        void GetStats(Action<IUserRankingStats, Exception> callback);
    }
}
